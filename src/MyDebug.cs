/*
 * Log ignores its argument, so every MyDebug.Log call produces no output.
 */
using UnityEngine;

public class MyDebug : MonoBehaviour
{
    public static void Log(object obj)
    {
    }
}
