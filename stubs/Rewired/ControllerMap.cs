// Stands in for Rewired's ControllerMap and ActionElementMap: which physical element gives which action.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    /// <summary>One binding: an element (a key, a mouse button, a pad button or one side of a pad axis) to an action.</summary>
    [Serializable]
    public class ActionElementMap
    {
        public string actionName;
        public string elementIdentifierName;
        /// <summary>Full for a button or a whole axis; Positive or Negative for one side.</summary>
        public AxisRange axisRange;

        public ActionElementMap Clone() => (ActionElementMap)MemberwiseClone();
    }

    /// <summary>The bindings of one controller type in one map category.</summary>
    [Serializable]
    public class ControllerMap
    {
        public ControllerType controllerType;
        public string categoryName = "Default";
        public bool enabled = true;
        public List<ActionElementMap> buttonMaps = new List<ActionElementMap>();

        public IList<ActionElementMap> AllMaps => buttonMaps;

        public IEnumerable<ActionElementMap> GetElementMapsWithAction(string actionName)
        {
            return buttonMaps.Where(m => m.actionName == actionName);
        }

        public ControllerMap Clone()
        {
            var copy = (ControllerMap)MemberwiseClone();
            copy.buttonMaps = buttonMaps.Select(m => m.Clone()).ToList();
            return copy;
        }
    }
}
