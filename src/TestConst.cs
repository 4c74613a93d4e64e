/*
 * Lazily created singleton that holds integer message keys for heart, head picture, fish picture
 * and voice messages.
 */
using UnityEngine;

public class TestConst{
    private static TestConst Instances;
    public static TestConst instances
    {
            get
            {
                if (Instances == null)
                {
                    Instances = new TestConst();
                }

                return Instances;
            }  
    }
    //派发消息的K
    public static int SendHeart = 110;
    public static int SendHeadPic = 123;
    public static int SendFishPic = 109;
    public static int SendVoice = 125;
}
