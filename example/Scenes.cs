/*
 * Maps the three scene names to builder methods on Host.Scenes. Each builder makes GameObjects by
 * name, nested where scripts later look them up by path, and adds components as it goes. Make
 * parents a new object only when a parent is given and adds the listed component types in order.
 * Script components are added after the children they look up: in Unity, AddComponent on an active
 * object runs Awake at once, and PeopleController.Awake finds "Model" there.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes, made in code as the engine would from the scene files: the objects, components
/// and inspector links the scripts look up, no more.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Host.Scenes["Loading"] = Loading;
        Host.Scenes["Game"] = Game;
        Host.Scenes["Edit"] = Edit;
    }

    static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent);
        }
        foreach (Type t in components)
        {
            go.AddComponent(t);
        }
        return go;
    }

    static void Loading()
    {
        // The video switch server is on this machine.
        Make("SdkManager", null, typeof(SdkManager)).GetComponent<SdkManager>().SwitchServer = "http://127.0.0.1:9565";
        var loading = Make("LoadingScene", null, typeof(LoadingScene)).GetComponent<LoadingScene>();
        loading.m_Heath = Make("Heath", loading.transform, typeof(Image)).GetComponent<Image>();
    }

    static void Game()
    {
        // A manager is made only when SdkManager.Self is null, with the same server address as in
        // Loading.
        if (SdkManager.Self == null)
        {
            Make("SdkManager", null, typeof(SdkManager)).GetComponent<SdkManager>().SwitchServer = "http://127.0.0.1:9565";
        }
        GameObject game = Make("GameManager");
        Make("floor", game.transform);
        Make("Canvas", game.transform);
        Transform cam = Make("PeoCamera", game.transform).transform;
        // The camera is placed 3 up and 3 back and tilted 35 degrees down about the x axis.
        cam.position = new Vector3(0, 3, -3);
        cam.eulerAngles = new Vector3(35, 0, 0);
        Make("RawRoot", game.transform);
        game.AddComponent<GameManager>();
        GameObject sound = Make("SoundHelper");
        Make("sourceAudio", sound.transform, typeof(AudioSource));
        sound.AddComponent<SoundHelper>();
        Make("AiManager", null, typeof(AiManager));
        Make("AutoIE", null, typeof(AutoIE));
        GameObject player = Make("PeopleController", null, typeof(Rigidbody));
        Make("Model", player.transform);
        Make("Head", player.transform);
        player.AddComponent<PeopleController>();
        Make("ShowFps", null, typeof(ShowFps));
    }

    static void Edit()
    {
        GameObject edit = Make("EditScript");
        Make("MapRoot", edit.transform);
        // Grid sits in Canvas, which sits in EditScript; only the first button, Bt, gets a Text
        // child.
        Transform grid = Make("Grid", Make("Canvas", edit.transform).transform).transform;
        Make("Text", Make("Bt", grid, typeof(Button)).transform, typeof(Text));
        foreach (string bt in new[] { "BtSave", "BtDuQu", "BtShanchu", "Bt_Rest", "BtAbs1", "BtAbs2", "BtAbs3", "BtAbs4", "BtAbs5" })
        {
            Make(bt, grid, typeof(Button));
        }
        Make("InputPath", grid, typeof(InputField));
        // GridDecorate goes under the same Canvas, which is found again by name.
        Make("GridDecorate", edit.transform.Find("Canvas"));
        edit.AddComponent<EditScript>();
    }
}
