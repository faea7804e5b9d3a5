/*
 * Serves both the menu scene and the game scene, told apart by GameStart. In the game, the itemBtn
 * methods are UI button handlers that read the static currentStage set by MoveChar's triggers.
 * Using the one correct item for a stage consumes it, shows MoveChar's spark for 1.2 seconds and
 * sets that stage's status flag. Any other held item is consumed and pauses the game behind
 * tryAgainPnl. Update restores the world once all six flags are set and hides each panel whose
 * item count is 0, while the remaining methods handle the menu, pausing and scene loading.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class UICode : MonoBehaviour
{
    public GameObject powerSupplyPnl, enterPowerSupply;

    public GameObject powerSwitchPnl, enterPowerSwitch;
    public GameObject waterSupplyPnl, enterWaterSupply;
    public GameObject brokenPipePnl, brokenPipePnl2, brokenPipePnl3;
    public GameObject brokenPipe, brokenPipe2, brokenPipe3;
    public GameObject waterSpawn, Wall, nature, oldTree, tilemapColor;
    public GameObject successPnl, tryAgainPnl, pausePnl, creditsPnl;
    /// <summary>
    /// 0 means outside every zone; 1 to 6 are written by MoveChar's triggers. Because it is static,
    /// it keeps its value across scene loads until Start here resets it.
    /// </summary>
    public static int currentStage;
    /// <summary>
    /// Each flag moves from 0 to 1 only when the correct item is used at its stage: btn5 at stage
    /// 1, btn4 at 2, btn6 at 3, btn2 at 4, btn1 at 5 and btn3 at 6.
    /// </summary>
    public static int btn1Status, btn2Status, btn3Status, btn4Status, btn5Status, btn6Status;
    public MoveChar moveCharScript;
    public ParticleSystem Smoke1;
    public ParticleSystem Smoke2;
    public ParticleSystem WaterFlow1;
    public bool GameStart; //check if its on menu or in game, same code but needs differentiation
    /// <summary>
    /// Counts batteries inserted at stage 1 for TurnOnPower's thresholds. Unlike the statics, it
    /// lives on this instance.
    /// </summary>
    private int BatteryAdded;

    // Start is called before the first frame update
    void Start()
    {
        // Time.timeScale is global and survives scene loads, so a reload after a pause or a
        // try-again would otherwise start frozen.
        Time.timeScale = 1;
        btn1Status = 0;
        btn2Status = 0;
        btn3Status = 0;
        btn4Status = 0;
        btn5Status = 0;
        btn6Status = 0;
        currentStage = 0;
        
        if(GameStart){
            // Stopped so the particles appear only once TurnOnPower or TurnOnWaterSupply plays
            // them. In the menu scene (GameStart false), these references are never touched.
            Smoke1.Stop();
            Smoke2.Stop();
            WaterFlow1.Stop();
        }
        BatteryAdded = 0;
        

    }

    // Update is called once per frame
    void Update()
    {
        if(GameStart){
            // Each flag is 0 or 1, so the sum reaches 6 only when all six are set; with five set
            // the sum is 5 and nothing changes. Once reached, this block repeats every frame.
            if((btn1Status + btn2Status + btn3Status + btn4Status + btn5Status + btn6Status) == 6){
                brokenPipe.SetActive(false);
                brokenPipe2.SetActive(false);
                brokenPipe3.SetActive(false);
                waterSpawn.SetActive(true);
                Wall.SetActive(false);
                oldTree.SetActive(false);
                nature.SetActive(true);
                // Requires the renderer's shader to have a _Color property.
                tilemapColor.GetComponent<Renderer>().material.SetColor("_Color", Color.green);

            }

            // Each empty item hides its panel each frame; for example, with item1 and item2 both 0,
            // brokenPipePnl2 and brokenPipePnl are hidden.
            if(InventorySystem.item1 == 0){
                brokenPipePnl2.gameObject.SetActive(false);
            }
            if(InventorySystem.item2 == 0){
                brokenPipePnl.gameObject.SetActive(false);
            }
            if(InventorySystem.item3 == 0){
                brokenPipePnl3.gameObject.SetActive(false);
            }
            if(InventorySystem.item4 == 0){
                powerSwitchPnl.gameObject.SetActive(false);
            }
            // item5 starts at 0, so this panel is hidden every frame until a battery has been
            // collected, even while MoveChar has the player inside the power-supply trigger.
            if(InventorySystem.item5 == 0){
                powerSupplyPnl.gameObject.SetActive(false);
            }
            if(InventorySystem.item6 == 0){
                waterSupplyPnl.gameObject.SetActive(false);
            }
        }
        
    }

    /// <summary>
    /// Item 1 is correct only at stage 5. At stages 1 to 4 and 6 it is consumed as a wrong choice,
    /// and at stage 0 or with a count of 0 nothing happens.
    /// </summary>
    public void itemBtn1(){
        if(currentStage == 1){
            if(InventorySystem.item1 != 0){
                InventorySystem.item1--;
                // The item is spent before the try-again panel shows. A timeScale of 0 stops the
                // player's deltaTime-scaled movement, but UI buttons still respond.
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
        } else if(currentStage == 2){
            if(InventorySystem.item1 != 0){
                InventorySystem.item1--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
        } else if (currentStage == 3)
        {
            if(InventorySystem.item1 != 0){
                InventorySystem.item1--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
        } else if (currentStage == 4)
        {
            
            if(InventorySystem.item1 != 0){
                InventorySystem.item1--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
        } else if (currentStage == 5)
        {
            if(InventorySystem.item1 != 0){
                moveCharScript.EnableEffect();
                // Invoke finds this class's private DisableEffect by its name string, so renaming
                // the method breaks the call without a compile error. The 1.2 s delay runs on
                // scaled time.
                Invoke("DisableEffect", 1.2f);
                btn1Status = 1;
                InventorySystem.item1--;
                // Hides this pipe at once; Update hides it again, with the other two, when all
                // flags are set.
                brokenPipe2.SetActive(false);
           }
            
        } else if (currentStage == 6)
        {
            if(InventorySystem.item1 != 0){
                InventorySystem.item1--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
        }
    }

    //turn off spark effect
    private void DisableEffect(){
        moveCharScript.DisableEffect();
    }

    //turn on power effect
    private void TurnOnPower(){
        // For example, BatteryAdded of 1 or 2 plays nothing, 3 starts Smoke1, 4 calls Smoke1.Play
        // again, and 5 or more also starts Smoke2.
        if(BatteryAdded >= 3){
            Smoke1.Play();
        }

        if(BatteryAdded >= 5){
            Smoke2.Play();
        }
    }

    //turn on water effect
    void TurnOnWaterSupply(){
        // Called only from itemBtn6 at stage 3.
        WaterFlow1.Play();
    }


    /// <summary>
    /// Item 2 is correct only at stage 4, where it removes brokenPipe.
    /// </summary>
    public void itemBtn2(){
        if(currentStage == 1){
            if(InventorySystem.item2 != 0){
                InventorySystem.item2--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
        } else if(currentStage == 2){
            if(InventorySystem.item2 != 0){
                InventorySystem.item2--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
        } else if (currentStage == 3)
        {
            if(InventorySystem.item2 != 0){
                InventorySystem.item2--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
        } else if (currentStage == 4)
        {
            if(InventorySystem.item2 != 0){
                moveCharScript.EnableEffect();
                Invoke("DisableEffect", 1.2f);
                btn2Status = 1;
                InventorySystem.item2--;
                brokenPipe.SetActive(false);
            }
            
        } else if (currentStage == 5)
        {
            if(InventorySystem.item2 != 0){
                InventorySystem.item2--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
        } else if (currentStage == 6)
        {
            if(InventorySystem.item2 != 0){
                InventorySystem.item2--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
           }
            
        }
    }

    /// <summary>
    /// Item 3 is correct only at stage 6, where it removes brokenPipe3.
    /// </summary>
    public void itemBtn3(){
        if(currentStage == 1){
            if(InventorySystem.item3 != 0){
                InventorySystem.item3--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
        } else if(currentStage == 2){
           if(InventorySystem.item3 != 0){
                InventorySystem.item3--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
        } else if (currentStage == 3)
        {
            if(InventorySystem.item3 != 0){
                InventorySystem.item3--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
        } else if (currentStage == 4)
        {
            if(InventorySystem.item3 != 0){
                InventorySystem.item3--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
        } else if (currentStage == 5)
        {
            if(InventorySystem.item3 != 0){
                InventorySystem.item3--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
            
        } else if (currentStage == 6)
        {
            if(InventorySystem.item3 != 0){
                moveCharScript.EnableEffect();
                Invoke("DisableEffect", 1.2f);
                btn3Status = 1;
                InventorySystem.item3--;
                brokenPipe3.SetActive(false);
           }
            
        }
    }

    /// <summary>
    /// Item 4 is correct only at stage 2, the power switch.
    /// </summary>
    public void itemBtn4(){
        if(currentStage == 1){
            if(InventorySystem.item4 != 0){
                InventorySystem.item4--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
        } else if(currentStage == 2){
            if(InventorySystem.item4 != 0){
                moveCharScript.EnableEffect();
                Invoke("DisableEffect", 1.2f);
                // No scene object is hidden here. The effect comes from item4 dropping to 0, which
                // lets MoveChar open the water-supply panel and makes Update hide powerSwitchPnl.
                btn4Status = 1;
                InventorySystem.item4--;
            }
        } else if (currentStage == 3)
        {
            if(InventorySystem.item4 != 0){
                InventorySystem.item4--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
        } else if (currentStage == 4)
        {
            if(InventorySystem.item4 != 0){
                InventorySystem.item4--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
        } else if (currentStage == 5)
        {
            if(InventorySystem.item4 != 0){
                InventorySystem.item4--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
            
        } else if (currentStage == 6)
        {
            if(InventorySystem.item4 != 0){
                InventorySystem.item4--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
        }
    }

    /// <summary>
    /// Item 5, the battery, is correct only at stage 1, and each press there with batteries left
    /// inserts one more.
    /// </summary>
    public void itemBtn5(){
        if(currentStage == 1){
            if(InventorySystem.item5 != 0){
                Debug.Log("I CLICKED IT ");
                moveCharScript.EnableEffect();
                Invoke("DisableEffect", 1.2f);
                // This flag is what lets MoveChar open the power-switch panel, once item5 is also
                // back at 0.
                btn5Status = 1;
                InventorySystem.item5--;
                // Incremented before TurnOnPower so that the thresholds count the battery just
                // inserted.
                BatteryAdded++;
                TurnOnPower();
            }
            
        } else if(currentStage == 2){
            if(InventorySystem.item5 != 0){
                InventorySystem.item5--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
        } else if (currentStage == 3)
        {
            if(InventorySystem.item5 != 0){
                InventorySystem.item5--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
        } else if (currentStage == 4)
        {
            if(InventorySystem.item5 != 0){
                InventorySystem.item5--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
        } else if (currentStage == 5)
        {
            if(InventorySystem.item5 != 0){
                InventorySystem.item5--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
            
        } else if (currentStage == 6)
        {
            if(InventorySystem.item5 != 0){
                InventorySystem.item5--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
        }
    }

    /// <summary>
    /// Item 6 is correct only at stage 3, the water supply.
    /// </summary>
    public void itemBtn6(){
        if(currentStage == 1){
            if(InventorySystem.item6 != 0){
               InventorySystem.item6 --;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0;
            }
        } else if(currentStage == 2){
           if(InventorySystem.item6 != 0){
                InventorySystem.item6--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
        } else if (currentStage == 3)
        {
            if(InventorySystem.item6 != 0)
           {
               Debug.Log("Water supply on");
               moveCharScript.EnableEffect();
               Invoke("DisableEffect", 1.2f);
               btn6Status = 1;
               InventorySystem.item6--;
               TurnOnWaterSupply();
               
           }
        } else if (currentStage == 4)
        {
            if(InventorySystem.item6 != 0){
                InventorySystem.item6--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
        } else if (currentStage == 5)
        {
            if(InventorySystem.item6 != 0){
                InventorySystem.item6--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
            
        } else if (currentStage == 6)
        {
            if(InventorySystem.item6 != 0){
                InventorySystem.item6--;
                tryAgainPnl.gameObject.SetActive(true);
                Time.timeScale = 0; 
            }
        }
    }

    //success panel continue btn
    public void reviveWasteland(){
        // Only hides the panel and restores timeScale; no counts or flags are reset.
        successPnl.SetActive(false);
        Time.timeScale = 1;
    }

    public void gameStart(){
        // Loads the scene at build index 1, the same scene that tryAgain reloads.
        SceneManager.LoadScene(1);
    }

    //show pause game pnl
    public void pauseGame(){
        pausePnl.gameObject.SetActive(true);
        // Movement stops because it scales by deltaTime, and Invoke timers such as DisableEffect
        // also wait until resumeGame restores a timeScale of 1.
        Time.timeScale = 0;
    }

    //resume paused game
    public void resumeGame(){
        pausePnl.gameObject.SetActive(false);
        Time.timeScale = 1;
    }

    //try again after failed attempt
    public void tryAgain(){
        // Reloading scene 1 reruns the Start methods in that scene, including the one here that
        // clears all flags and restores timeScale.
        SceneManager.LoadScene(1);
    }

    //open menu credits
    public void openCredits(){
        creditsPnl.gameObject.SetActive(true);
    }

    //close menu credits
    public void closeCredits(){
        creditsPnl.gameObject.SetActive(false);
    }

    //go back to main menu
    public void returnMenu(){
        // Loads build index 0, the scene that gameStart leaves from.
        SceneManager.LoadScene(0);
    }

    //quit game
    public void exitGame(){
        // Application.Quit has no effect while running inside the Unity editor.
        Application.Quit();
    }

}
