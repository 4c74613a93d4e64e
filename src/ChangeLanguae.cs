/*
 * Applies the saved language on Awake, and on first run stores and applies "CH" when no
 * "_Luanguage" key exists. btnShiJian and QuizzesPanel use the same key.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;


public class ChangeLanguae : MonoBehaviour
{
    [SerializeField] public SetLanguage _setLanguage;

    private void Awake()
    {
        Init();
    }
    public void Init()
    {
        if (PlayerPrefs.HasKey("_Luanguage"))
        {
           
                Chooselanguage(PlayerPrefs.GetString("_Luanguage"));

        }
        else
        {
            PlayerPrefs.SetString("_Luanguage","CH");
            Chooselanguage("CH");
        }

    }

    public void Chooselanguage(string language)
    {
        _setLanguage._Language = language;
        _setLanguage.ApplyLanguage();
    }

}
