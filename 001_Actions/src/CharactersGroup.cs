/*
 * Shows one character at a time from a set of Character components. SetCharacter activates the
 * named one, applies the emotion and shows or hides it, and deactivates every other. CloseAll
 * deactivates them all. The set comes from the inspector or, when that is empty, from a one-time
 * search of the children.
 */
using Doublsb.Dialog;
using UnityEngine;

public class CharactersGroup : MonoBehaviour
{
    [SerializeField]
    private Character[] _characters;

    /// <summary>
    /// If the array is null or empty, it is filled once from children, including inactive ones.
    /// </summary>
    public Character[] characters
    {
        get
        {
            if (_characters == null || _characters.Length == 0)
            {
                _characters = GetComponentsInChildren<Character>(true);
            }
            return _characters;
        }

        set
        {
            _characters = value;
        }
    }

    public void SetCharacter(CHARACTER_TYPE characterName, CHARACTER_ACTION_TYPE action, bool isShow)
    {
        foreach (Character character in characters)
        {
            if (character.character == characterName)
            {
                // Init runs only when the object was inactive, so a character that is already
                // active keeps its state and just gets the new emotion.
                if (!character.gameObject.activeSelf)
                {
                    character.gameObject.SetActive(true);
                    character.Init();
                }
                character.SetEmotion(action);
                // With isShow false the object stays active, and only its Hide is called.
                if (isShow)
                {
                    character.Show();
                }
                else
                {
                    character.Hide();
                }
            }
            else
            {
                character.gameObject.SetActive(false);
            }
        }
    }

    public void CloseAll()
    {
        foreach (Character character in characters)
        {
            character.gameObject.SetActive(false);
        }
    }
}
