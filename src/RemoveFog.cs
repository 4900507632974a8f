/*
 * Sends Act to the Stonemanson object if it exists, then completes the task whether or not it was
 * found.
 */
using UnityEngine;


public class RemoveFog : TaskNpc
{
    public override void Do()
    {
        GotoMagicPlate();
        CompleteTask(this);
    }

    private void GotoMagicPlate()
    {
        GameObject stonemanson = UnityEngine.GameObject.Find("Stonemanson");

        if (stonemanson != null)
        {
            stonemanson.SendMessage("Act");
        }
    }
}
