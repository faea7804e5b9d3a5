/*
 * Moves the player each frame from the horizontal and vertical input axes, sets the animator's
 * MoveUp, MoveDown and MoveSide flags and plays or stops the AudioSource on key presses and
 * releases, and opens puzzle panels when the player enters named triggers. Entering a trigger
 * writes UICode.currentStage (1 to 6), which decides what UICode's item buttons do. Leaving the
 * trigger writes 0 and hides its panel. UICode calls EnableEffect and DisableEffect to show and
 * hide the spark object.
 */
using UnityEngine;

public class MoveChar : MonoBehaviour
{
    public Animator animator;
    public Rigidbody2D rb;
    public float speed;

    public GameObject powerSupplyPnl, powerSwitchPnl, waterSupplyPnl;
    public GameObject brokenPipePnl, brokenPipe2Pnl, brokenPipe3Pnl;
    public GameObject sparkEffect;

    // Start is called before the first frame update
    void Start()
    {
        // Replaces any inspector-assigned rb with this object's own Rigidbody2D; the movement
        // below changes transform.position directly rather than going through rb.
        rb = GetComponent<Rigidbody2D>();
        powerSupplyPnl.gameObject.SetActive(false);
        powerSwitchPnl.gameObject.SetActive(false);
        waterSupplyPnl.gameObject.SetActive(false);
        brokenPipePnl.gameObject.SetActive(false);
        brokenPipe2Pnl.gameObject.SetActive(false);
        brokenPipe3Pnl.gameObject.SetActive(false);
        // Overrides any inspector value. With speed 2, a full axis input of 1 moves 2 units per
        // second. Holding both axes at 1 gives a vector of length about 1.41, so diagonal motion
        // is about 2.83 units per second.
        speed = 2;
    }

    // Update is called once per frame
    void Update()
    {
        Move();
    }

    public void EnableEffect()
    {
        sparkEffect.SetActive(true);
    }

    public void DisableEffect()
    {
        sparkEffect.SetActive(false);
    }
    

    void Move()
    {
        Vector3 moveDir = new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
        // Scaled by Time.deltaTime so movement is per second, not per frame: at 0.02 s per frame,
        // with input 1 and speed 2, the step is 0.04 units. While UICode has Time.timeScale at 0,
        // deltaTime is 0 and the player stops moving.
        transform.position += moveDir * Time.deltaTime * speed;

        // Only the first matching press or release in this else-if chain is handled in a frame;
        // for example, a D release in the same frame as a W press leaves MoveSide set to true.
        if(Input.GetKeyDown(KeyCode.UpArrow) 
        || Input.GetKeyDown(KeyCode.W)){
            animator.SetBool("MoveUp", true);
            // Needs an AudioSource on this same GameObject. Releasing any one direction key stops
            // the sound even if another direction is still held.
            GetComponent<AudioSource>().Play();
        } else if (Input.GetKeyUp(KeyCode.UpArrow) 
        || Input.GetKeyUp(KeyCode.W)){
            animator.SetBool("MoveUp", false);
            GetComponent<AudioSource>().Stop();
        } else if(Input.GetKeyDown(KeyCode.DownArrow) 
        || Input.GetKeyDown(KeyCode.S)){
            animator.SetBool("MoveDown", true);
            GetComponent<AudioSource>().Play();
        } else if (Input.GetKeyUp(KeyCode.DownArrow) 
        || Input.GetKeyUp(KeyCode.S)){
            animator.SetBool("MoveDown", false);
            GetComponent<AudioSource>().Stop();
        }else if(Input.GetKeyDown(KeyCode.RightArrow) 
        || Input.GetKeyDown(KeyCode.D)){
            // Setting x to -1 mirrors the sprite when facing right, so the unflipped art (x = 1,
            // used for left) faces left. This also resets any other scale to 1.
            transform.localScale = new Vector3(-1, 1, 1) ;
            animator.SetBool("MoveSide",true);
            GetComponent<AudioSource>().Play();
        } else if (Input.GetKeyUp(KeyCode.RightArrow) 
        || Input.GetKeyUp(KeyCode.D)){
            animator.SetBool("MoveSide", false);
            GetComponent<AudioSource>().Stop();
        } else if (Input.GetKeyDown(KeyCode.LeftArrow) 
        || Input.GetKeyDown(KeyCode.A))
        {
            transform.localScale = new Vector3(1, 1, 1) ;
            animator.SetBool("MoveSide",true);
            GetComponent<AudioSource>().Play();
        } else if(Input.GetKeyUp(KeyCode.LeftArrow) 
        || Input.GetKeyUp(KeyCode.A)){
            animator.SetBool("MoveSide", false);
            GetComponent<AudioSource>().Stop();
        }
    }

    private void OnTriggerEnter2D(Collider2D collide)
    {
        // Triggers are matched by exact GameObject name, so renaming those scene objects stops
        // their panels from opening.
        if(collide.gameObject.name == "EnterPowerSupply"){
            UICode.currentStage = 1;
            powerSupplyPnl.gameObject.SetActive(true);
        } else if(collide.gameObject.name == "EnterPowerSwitch"){
            // The power-switch panel only opens once the power supply has a battery (btn5Status)
            // and no batteries are held (item5 == 0).
            if(InventorySystem.item5 == 0 && UICode.btn5Status == 1){
                // If the condition above fails, currentStage is not changed here, and UICode's
                // buttons keep acting on whatever stage was last set.
                UICode.currentStage = 2;
                powerSwitchPnl.gameObject.SetActive(true);
            }
        } else if(collide.gameObject.name == "EnterWaterSupply"){
            Debug.Log("Water " + InventorySystem.item4);
            // item4 starts at 1 in InventorySystem, so this panel opens only after that item has
            // been spent once, normally through itemBtn4 at stage 2.
            if(InventorySystem.item4 == 0){
                UICode.currentStage = 3;
                waterSupplyPnl.gameObject.SetActive(true);
            }
        } else if (collide.gameObject.name == "BrokenPipe")
        {
            // The three broken-pipe panels open with no inventory condition.
            UICode.currentStage = 4;
            brokenPipePnl.gameObject.SetActive(true);
        } else if (collide.gameObject.name == "BrokenPipe2")
        {
            UICode.currentStage = 5;
            brokenPipe2Pnl.gameObject.SetActive(true);
        } else if (collide.gameObject.name == "BrokenPipe3")
        {
            UICode.currentStage = 6;
            brokenPipe3Pnl.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Writing 0 matches none of the stage branches in UICode's itemBtn methods, so item buttons do
    /// nothing once the player leaves a zone.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collide)
    {
        if(collide.gameObject.name == "EnterPowerSupply"){
            UICode.currentStage = 0;
            powerSupplyPnl.gameObject.SetActive(false);
        } else if(collide.gameObject.name == "EnterPowerSwitch"){
            // Runs even when the entry condition kept the panel closed; deactivating an already
            // inactive panel has no effect.
            UICode.currentStage = 0;
            powerSwitchPnl.gameObject.SetActive(false);
        } else if(collide.gameObject.name == "EnterWaterSupply"){
            UICode.currentStage = 0;
            waterSupplyPnl.gameObject.SetActive(false);
        } else if(collide.gameObject.name == "BrokenPipe")
        {
            UICode.currentStage = 0;
            brokenPipePnl.gameObject.SetActive(false);
        } else if(collide.gameObject.name == "BrokenPipe2")
        {
            UICode.currentStage = 0;
            brokenPipe2Pnl.gameObject.SetActive(false);
        } else if(collide.gameObject.name == "BrokenPipe3")
        {
            UICode.currentStage = 0;
            brokenPipe3Pnl.gameObject.SetActive(false);
        }
    }

    
}
