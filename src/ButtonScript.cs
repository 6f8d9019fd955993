/*
 * Sends the option under a button to the centre and refills both timer sliders to 1000. Any
 * exception from a missing object or component is discarded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ButtonScript : MonoBehaviour
{
    public void OnClick()
    {
        try
        {
            // The target name is built from this object's first and fourth characters, so "abcd"
            // gives "aO_d". Its child at index 1 must carry a SceneObject.
            GameObject.Find(name[0] + "O_" + name[3]).transform.GetChild(1).gameObject.GetComponent<SceneObject>().PlaceOnCenter();
            GameObject.Find("R_Slider").GetComponent<Slider>().value = 1000;
            GameObject.Find("B_Slider").GetComponent<Slider>().value = 1000;
        }
        catch{}
    } 
}
