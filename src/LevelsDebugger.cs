using UnityEngine;
#if UNITY_5_3
using UnityEngine.SceneManagement;
#endif

public class LevelsDebugger : ExtendedBehaviour 
{
    public void FinishLevel()
    {
        Level.Finished();
    }
}
