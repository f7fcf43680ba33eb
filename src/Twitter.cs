/*
 * Forwards a profile name or tweet text to _TwitterProfile or _Tweet, but only in the iPhone
 * player; on other platforms both calls do nothing.
 */
using UnityEngine;

public partial class Twitter : MonoBehaviour {
    public static void TwitterProfile(string _name)
    {
        // In the editor and on every other platform, the method returns without a call.
        if(Application.platform == RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.OSXEditor)
        {
            _TwitterProfile(_name);
        }
    }
    public static void Tweet(string _tweet)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.OSXEditor)
        {
            _Tweet(_tweet);
        }
    }
}
