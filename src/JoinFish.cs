/*
 * Wraps one drawn fish. The constructor instantiates the prefab named after it and parents it
 * under the fish tank camera. It then tweens the fish down to local y 0 and gives it its own
 * material, textured from the saved drawing. Finally it broadcasts the particle event and the
 * fishDown sound.
 */
using DG.Tweening;
using UnityEngine;

public class JoinFish
{
    string name; //鱼儿的名称
    int ip;     //谁画的鱼儿
    //transform
    Transform fishTransform;
    Material _materia;
    public string _Name {
        get { return name; }
    }

    public int _IP {
        get { return ip; }
    }
    public Transform _Fish {
        get { return fishTransform; }
        set { fishTransform = value; }
    }


    public Material Materia {
        get { return _materia; }
    }

    public JoinFish(string name)
    {
        this.name = name;
        //实例化游动的鱼
        GameObject fishObject = Object.Instantiate(Resources.Load<GameObject>("JoinFish/" + name));
        //获取游动鱼的变换
        fishTransform = fishObject.transform;
        //保存鱼儿的位置
        Vector3 savePosition = fishObject.transform.position;

        // The prefab's world position was saved before parenting and is reapplied below as a local
        // position. This places the fish relative to the camera.
        fishTransform.SetParent(GameObject.Find("FishTankCamera").transform);

        fishObject.transform.localPosition = savePosition;

        fishObject.transform.DOLocalMoveY(0f, 1f);
        //实例化材质
        _materia = Object.Instantiate(Resources.Load<Material>("JoinMateria/FishMateria"));
        string path = Application.persistentDataPath + "/FishPic/" + name + ".jpg";
        if (System.IO.File.Exists(path)) {
            Texture2D tex = new Texture2D(512, 299);
            tex.LoadImage(System.IO.File.ReadAllBytes(path));
            _materia.mainTexture = tex;
            _materia.SetTexture("_LightMap", Resources.Load<Texture2D>("Map/" + name));
        }
        fishObject.GetComponentInChildren<SkinnedMeshRenderer>().material = _materia;
        //粒子特效
        EventCenter.Broadcast(JoinEventType.PlayParticls); //放下播放特效
        EventCenter.Broadcast<string>(JoinEventType.PlayOtherVoice, "fishDown"); //放下播放音效
    }
}
