using UnityEngine;

#if UNITY_IOS

using NotificationServices = UnityEngine.iOS.NotificationServices;

using NotificationType = UnityEngine.iOS.NotificationType;

#endif

public class OneSignalManager : MonoBehaviour

{

    public OneSignalManager()

    {

    }

}
