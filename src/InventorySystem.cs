using UnityEngine;
using UnityEngine.UI;

public class InventorySystem : MonoBehaviour
{
    /// <summary>
    /// Static counts shared by every scene object, reset only in Start; BatteryCollect adds batteries,
    /// UICode reads and decrements the counts, and MoveChar reads them.
    /// </summary>
    public static int item1;
    public static int item2;
    public static int item3;
    public static int item4;
    public static int item5;
    public static int item6;

    public Text item1Txt, item2Txt, item3Txt, item4Txt, item5Txt, item6Txt;

    // Start is called before the first frame update
    void Start()
    {
        // Every tool starts at 1 except batteries (item5), which must be collected before the
        // power supply can be fixed.
        item1 = 1;
        item2 = 1;
        item3 = 1;
        item4 = 1;
        item5 = 0;
        item6 = 1;
    }

    // Update is called once per frame
    void Update()
    {
        // The labels are rewritten every frame rather than on change, so any script may edit the
        // counts without notifying this one.
        updateItem1();
        updateItem2();
        updateItem3();
        updateItem4();
        updateItem5();
        updateItem6();
    }

    private void updateItem1()
    {
        item1Txt.text = "" + item1;
    }

    private void updateItem2()
    {
        item2Txt.text = "" + item2;
    }

    private void updateItem3()
    {
        item3Txt.text = "" + item3;
    }

    private void updateItem4()
    {
        item4Txt.text = "" + item4;
    }

    private void updateItem5()
    {
        item5Txt.text = "" + item5;
    }

    private void updateItem6()
    {
        item6Txt.text = "" + item6;
    }
}
