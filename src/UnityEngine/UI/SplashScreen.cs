using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Application = UnityEngine.Application;

#if UNITY_5_3
using UnityEngine.SceneManagement;
#endif

namespace UnityEngine.UI
{
    public class SplashScreen : PersistentSingleton<SplashScreen>
    {
        private int currFrame;
        #if !Metro
        public int executeOnFrame = 2,
            waitForFrames = 2;
        #else
        public int executeOnFrame = 2,
            waitForFrames = 3;
        #endif



        protected override void Init()
        {
            Initer.InitIap();
        }

        protected void Update()
        {
            if (currFrame == executeOnFrame)
            {
                StartCoroutine(loadMainScene());
                enabled = false;
            }
            ++currFrame;
        }

        private IEnumerator loadMainScene()
        {
            Initer.InitOnce();
            Level.LoadLastPlayedLevel();

            for (int i = 0; i < waitForFrames; i++)
            {
                yield return null;
            }

            Destroy(gameObject);
        }
    }
}
