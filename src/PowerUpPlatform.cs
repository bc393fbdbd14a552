using UnityEngine;

public class PowerUpPlatform : MonoBehaviour
{
    public AnimateUI EnterAnimation;                   //Transition from 0, 0 to its normal Y position
    public AnimateUI ExitAnimation;                   //Transition from Current Y position to 0,0
}
