/*
 * Runs a three-choice arithmetic quiz panel. CreateQuestion draws two operands and an operator,
 * computes the answer, shuffles it with two nearby wrong values into the A, B and C labels, and
 * scales the panel in. Each toggle handler parses its label and compares it with rightAnswer. A
 * right answer shows a random gift, plays audio in the saved language and, after the panel closes,
 * asks InstancesBubble to create matching food; a wrong one shows the wrong mark and closes the
 * panel. Every outcome, and the back button, reset all toggles.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening; //引入库

public class QuizzesPanel : MonoBehaviour
{
    public Text firstElement, twoElement, suanFa;
    public Text A, B, C;
    public Toggle ChoiceA, ChoiceB, ChoiceC;
    int rightAnswer;
    string[] allSuanFa = { "+", "-" };
    public Transform quizzesPanel, right, wrong;
    public GameObject btn_back;
    public AudioSource wrongAudio, rightAudio, rightAudio_en, clickAudio;
    public Sprite[] gifts;
    public Image giftPic;

    /// <summary>
    /// Set in Awake so BubbleMove.CreateQues can reach the panel; a later instance's Awake
    /// overwrites it.
    /// </summary>
    public static QuizzesPanel _INSTANCE;
    static QuizzesPanel _Instances { get { return _INSTANCE; } }
    private void Awake()
    {
        _INSTANCE = this;
    }

    void Start()
    {
        ChoiceA.onValueChanged.AddListener(ChoiceA_Opinion);
        ChoiceB.onValueChanged.AddListener(ChoiceB_Opinion);
        ChoiceC.onValueChanged.AddListener(ChoiceC_Opinion);
        EventTriggerListener.Get(btn_back).onClick = ClickBtn_back;
    }
    void ClickBtn_back(GameObject go)
    {
        go.transform.DOPunchScale(new Vector3(0.4f, 0.4f, 0.4f), 0.1f, 10).OnComplete(() =>
        {
            clickAudio.Play();
            quizzesPanel.DOScale(Vector3.zero, 0.3f);
            right.DOScale(Vector3.zero, 0);
            wrong.DOScale(Vector3.zero, 0);
            SetChoiceOff();
        });

    }
    void ChoiceA_Opinion(bool check)
    {
        // Only reacts when the toggle turns on. SetChoiceOff turns toggles off, which calls this
        // handler again with false, and that call is ignored.
        if (check == true)
        {
            if (int.Parse(A.text) == rightAnswer)
            {
                ChoiceRightAnswer();
            }
            else
            {
                wrong.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
                {
                    ChoiceWrongAnswer();

                });
            }

        }
    }
    void ChoiceB_Opinion(bool check)
    {
        if (check == true)
        {
            if (int.Parse(B.text) == rightAnswer)
            {
                ChoiceRightAnswer();
            }
            else
            {
                wrong.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
                {
                    ChoiceWrongAnswer();

                });
            }

        }
    }
    void ChoiceC_Opinion(bool check)
    {
        if (check == true)
        {
            if (int.Parse(C.text) == rightAnswer)
            {
                ChoiceRightAnswer();
            }
            else
            {
                wrong.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
                {
                    ChoiceWrongAnswer();

                });

            }

        }
    }
    // Update is called once per frame
    void Update()
    {

    }

    //回答正确
    void ChoiceRightAnswer()
    {
        // Index 0 to 4 picks both the gift and, later, the food sprite, so gifts and Food each
        // need at least five entries.
        int rand = Random.Range(0, 5);
        giftPic.sprite = gifts[rand];
        right.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
        {
            if (PlayerPrefs.GetString("_Luanguage") == "EN")
            {
                rightAudio_en.Play();
            }
            else
            {
                rightAudio.Play();
            }

            // The delays are staggered: the panel shrinks after 1.5 s, the right mark vanishes at
            // 1.8 s, and only then is the food created.
            quizzesPanel.DOScale(Vector3.zero, 0.3f).SetDelay(1.5f);
            right.DOScale(Vector3.zero, 0).SetDelay(1.8f).OnComplete(() =>
            {
                InstancesBubble._INSTANCE.CreateFood(rand);
            });
            SetChoiceOff();
        }
        );
    }
    //回答错误
    void ChoiceWrongAnswer()
    {
        wrongAudio.Play();
        quizzesPanel.DOScale(Vector3.zero, 0.3f).SetDelay(0.8f);
        wrong.DOScale(Vector3.zero, 0).SetDelay(1f);
        SetChoiceOff();
    }
    //生成问题
    public void CreateQuestion()
    {
        int a = 0;
        int b = 0;
        // operation is 0 or 1 because allSuanFa has two entries.
        int operation = Random.Range(0, allSuanFa.Length);
        if (operation == 0)//加法（1-10）
        {
            // Operands run from 0 to 9, so sums range from 0 to 18.
            a = Random.Range(0, 10);
            b = Random.Range(0, 10);
            rightAnswer = a + b;
        }
        if (operation == 1)//减法（1-10）
        {
            a = Random.Range(1, 10);
            b = Random.Range(1, 10);
            // When a < b, b is redrawn below a so the difference stays positive; for example, a 4
            // and b 7 gives a new b from 1 to 3.
            if (a < b)
            {
                b = Random.Range(1, a);
            }

            rightAnswer = a - b;
        }
        if (operation == 2)//乘法（一位数乘以2 位数）
        {
            a = Random.Range(1, 20);
            b = Random.Range(1, 10);

            rightAnswer = a * b;
        }

        // allSuanFa[operation] needs an entry for every operation that can be chosen.
        suanFa.text = allSuanFa[operation];
        firstElement.text = a + "";
        twoElement.text = b + "";
        List<int> num = new List<int>();

        // Wrong options sit 1 or 2 below and 1 to 3 above the answer, so the three values always
        // differ and Remove drops exactly the chosen entry.
        num.Add(rightAnswer - Random.Range(1, 3));
        num.Add(rightAnswer);
        num.Add(rightAnswer + Random.Range(1, 4));
        // Example shuffle: with num [5, 7, 9], randNum 2 puts 9 in A and leaves [5, 7]; then
        // randNum1 0 puts 5 in B, and 7 goes to C.
        int randNum = Random.Range(0, 3);
        A.text = num[randNum] + "";
        num.Remove(num[randNum]);

        int randNum1 = Random.Range(0, 2);
        B.text = num[randNum1] + "";
        num.Remove(num[randNum1]);

        C.text = num[0] + "";
        quizzesPanel.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce);

    }

    void SetChoiceOff()
    {
        ChoiceA.isOn = false;
        ChoiceB.isOn = false;
        ChoiceC.isOn = false;
    }
}
