/*
 * Sets the platform flags, counting a simulated mobile run as mobile, then initializes input and
 * signs in to the social service.
 */
using UnityEngine;

public static class App
{
    public static bool isMobilePlatform;
    public static bool isConsolePlatform;

    public static void Initialize(bool simulateMobile)
    {
        isMobilePlatform = Application.isMobilePlatform || simulateMobile;
        isConsolePlatform = !isMobilePlatform;
        InputManager.Initialize();
        BoardGoogle.SignIn();
    }
}
