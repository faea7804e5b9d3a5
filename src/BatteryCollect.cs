/*
 * Clicking this object adds one battery to item5, then destroys it.
 */
using UnityEngine;

public class BatteryCollect : MonoBehaviour
{
    private void OnMouseDown()
    {
        Debug.Log("Battery Collected");
        InventorySystem.item5+=1;
        Destroy(gameObject);
    }
}
