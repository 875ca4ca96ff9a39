/*
 * Exposes parameterless methods that play the step and ladder-climb sounds through SoundManager,
 * passing false each time.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class CustomSounds : MonoBehaviour {
    public void StepSound() {
        SoundManager.Play(Sounds.Step, false);
    }

    public void LadderSound() {
        SoundManager.Play(Sounds.ClimbLadder, false);
    }
}
