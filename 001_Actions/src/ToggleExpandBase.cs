/*
 * Shows the objects in objToggle while the Toggle on this object is on and hides them while it is
 * off. Start subscribes to the toggle and applies its current value once, so the objects match
 * before any click.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ToggleExpandBase : MonoBehaviour
{
    private Toggle _toggle;
    /// <summary>
    /// Fetched lazily from this object, which RequireComponent ensures has a Toggle.
    /// </summary>
    public Toggle toggle
    {
        get 
        {
            if (_toggle == null)
            {
                _toggle = GetComponent<Toggle>();
            }
            return _toggle;
        }
        set
        {
            _toggle = value;
        }
    }

    public GameObject[] objToggle;

    

    void Start()
    {
        toggle.onValueChanged.AddListener(OnToggleValueChanged);
        OnToggleValueChanged(toggle.isOn);
    }

    void OnToggleValueChanged(bool arg0)
    {
        if (arg0)
        {
            if (objToggle != null)
            {
                for (int i = 0; i < objToggle.Length; i++)
                {
                    // Null entries are skipped.
                    if (objToggle[i] != null)
                    {
                        objToggle[i].SetActive(true);
                    }
                }
                
            }
        }
        else 
        {
            if (objToggle != null)
            {
                for (int i = 0; i < objToggle.Length; i++)
                {
                    if (objToggle[i] != null)
                    {
                        objToggle[i].SetActive(false);
                    }
                }
               
            }
        }

    }
}
