/*
 * Loads the scene numbered sceneIndex through Mkey.SceneLoader.Instance on entering the state,
 * then finishes without waiting for the load.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("SceneLoader")]
    [Tooltip("Scene Loader")]
    public class PlayMakerSceneLoader : FsmStateAction
    {

        [Tooltip("輸入要前往的場景")]
        public int sceneIndex = -1;
        public override void Reset()
        {
        }

        public override void OnEnter()
        {
            Mkey.SceneLoader.Instance.LoadScene(sceneIndex);
            Finish();
        }

        public override void OnUpdate()
        {
        }
    }
}
