/*
 * Returns to the Menu scene when Back is invoked, for example from a button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ARback : MonoBehaviour
{
    public void Back()
    {
        SceneManager.LoadScene("Menu");
    }
}
