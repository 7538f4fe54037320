/*
 * Empties the attached InputField's text each time this object is enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OnFocushandler : MonoBehaviour
{
    void OnEnable()
    {
        GetComponent<InputField>().text = "";
    }
}
