/*
 * Exit only writes a fixed message to the Unity debug log.
 */
using UnityEngine;

public class GameplayTouchActions : MonoBehaviour
{
    public GameplayTouchActions()
    {
    }

    public void Exit()
    {
        Debug.Log("dupa");
    }
}
