// Stands in for Rewired's InputManager component: it holds the default controller maps (the
// editor data of the real one) and starts ReInput with them when it wakes, then loads the saved
// maps, as UserDataStore_PlayerPrefs does on start.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public class InputManager : MonoBehaviour
    {
        public List<ControllerMap> defaultMaps = new List<ControllerMap>();

        private void Awake()
        {
            ReInput.Initialize(defaultMaps);
            ReInput.userDataStore.Load();
        }
    }
}
