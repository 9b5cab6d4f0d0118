// The levels built in code, as the scenes would hold them: objects named as the scripts look them up,
// inspector fields set, art blank.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Levels
{
    /// <summary>
    /// Nine names, one for each of the nine view offsets in CarCamerasController, in the same
    /// order; each becomes "&lt;name&gt;_CamButton".
    /// </summary>
    static readonly string[] CamButtons = { "UpBlizko", "1st", "CabineCenter", "LeftWheels", "ShowCabine", "LeftSideCar", "UpDaleko", "FreeCam", "Screenshot" };

    public static void Register()
    {
        Host.RegisterLevel("MainMenu", MainMenuLevel);
        // Test holds two root objects and nothing else.
        Host.RegisterLevel("Test", () => { Make("Test", null, typeof(Test)); Make("Billing", null, typeof(TestDonateNative1)); });
        // A map's builder serves every map_N.
        for (int n = 0; n < 100; n++) Host.RegisterLevel("map_" + n, Map);
    }

    /// <summary>
    /// With parent null, SetParent keeps the object at the root. The listed components are added
    /// when the object is made.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, params Type[] types)
    {
        var go = new GameObject(name, types);
        go.transform.SetParent(parent);
        return go;
    }

    /// <summary>
    /// The position is set after parenting, so it is relative to the parent, or world coordinates
    /// when there is none.
    /// </summary>
    static GameObject Make(string name, float x, float y, float z, Transform parent = null, params Type[] types)
    {
        GameObject go = Make(name, parent, types);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// Returns the same object so it can be nested inside other calls. Its children made later are
    /// inactive in the hierarchy too.
    /// </summary>
    static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    static void MainMenuLevel()
    {
        GameObject main = Make("MAIN", null, typeof(MainMenu), typeof(Donate), typeof(BonusScript), typeof(MenuConnect), typeof(Ads), typeof(PopUpInfo), typeof(Achievements));
        main.GetComponent<MainMenu>().SecretKeyMp = "mp";
        // The main page starts shown and the other two hidden. MainMenu.page activates only the
        // page whose name matches.
        main.GetComponent<MainMenu>().pages = new[] { Make("main"), Hidden(Make("multiplayer")), Hidden(Make("shop")) };
        Make("BalanceText", null, typeof(Text)).GetComponent<Text>().text = "0";
        // Two objects named Text exist, so a command tells them apart by parent path, as in
        // "InputField/Text".
        Make("Text", Make("InputFieldCode").transform, typeof(Text));
        Make("Text", Make("InputField").transform, typeof(Text));
        Make("Toggle", null, typeof(Toggle));
        // InfoText is made under the hidden popup, so it stays unreachable by path until the popup
        // is shown.
        GameObject popUp = Hidden(Make("PanelPopUp"));
        Make("InfoText", popUp.transform, typeof(Text));
        main.GetComponent<MenuConnect>().PanelPopUp = popUp;
        main.GetComponent<MenuConnect>().ConnectLoadScreen = Hidden(Make("ConnectLoadScreen"));
        Make("connect_info", null, typeof(Text));
        Make("LoadingAward");
        Make("Award", null, typeof(ADCAdManager), typeof(Award));
        // Builds Reporter/CanvasReport with a ButtonOpen and a hidden Window holding
        // ScrollView/Viewport/Content/Text.
        Transform canvas = Make("CanvasReport", Make("Reporter", null, typeof(ReporterAG)).transform).transform;
        Make("ButtonOpen", canvas);
        Transform window = Hidden(Make("Window", canvas)).transform;
        Make("Text", Make("Content", Make("Viewport", Make("ScrollView", window).transform).transform).transform, typeof(Text));
    }

    static void Map()
    {
        GameObject main = Make("MAIN", null, typeof(MainScript), typeof(RestartSpawn), typeof(PlayerList));
        Transform sprays = Make("Sprays", Make("Other", main.transform).transform).transform;
        // Spray0 to Spray3 under MAIN/Other/Sprays, each with emission off to start.
        for (int i = 0; i < 4; i++) Make("Spray" + i, sprays, typeof(ParticleSystem)).GetComponent<ParticleSystem>().enableEmission = false;
        GameObject window = Hidden(Make("PlayerListWindow"));
        foreach (string stat in new[] { "StatsPing", "StatsCountPlayer", "ServerName" }) Make(stat, window.transform, typeof(Text));
        Make("ContentPlayerList", window.transform, typeof(RectTransform));
        // The row sits under a hidden Prefabs object, so it stays inactive and serves PlayerList
        // as its template.
        GameObject row = Make("PlayerInfo", Hidden(Make("Prefabs")).transform, typeof(RectTransform), typeof(FieldPlayerInfo));
        row.GetComponent<FieldPlayerInfo>().NickName = Make("NickName", row.transform, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        row.GetComponent<FieldPlayerInfo>().Money = Make("Money", row.transform, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        main.GetComponent<PlayerList>().PlayerListWindow = window;
        main.GetComponent<PlayerList>().PrefabPlayerInfo = row;

        GameObject start = Make("StartPoint", 0, 0, 0);
        main.GetComponent<RestartSpawn>().StartPoint = start.transform;
        // EndPoint at (100, 0, 100) becomes every car's MissionCar end.
        GameObject end = Make("EndPoint", 100, 0, 100);
        Make("Main Camera", null, typeof(Camera), typeof(CarCamerasController)).tag = "MainCamera";

        // The player's car first (MainScript takes the first one tagged Car), then one for each other player in the room.
        JSONObject cars = new JSONObject(PlayerPrefs.GetString("Cars"))["cars"];
        // This car's owner is the local player's ID, so its PhotonView reports isMine.
        Car(cars["0"]["lang_name"].str, PhotonNetwork.player.ID, end.transform);
        // Outside a room no other cars are built. In a room, every player except this client gets
        // one.
        var others = PhotonNetwork.room == null ? new PhotonPlayer[0] : PhotonNetwork.playerList.Where(p => p.ID != PhotonNetwork.player.ID).ToArray();
        // Other player i gets saved car entry i+1 and stands 5 units further along x, so two
        // others sit at (5,0,0) and (10,0,0). The Cars list needs an entry for each of them.
        for (int i = 0; i < others.Length; i++) Car(cars["" + (i + 1)]["lang_name"].str, others[i].ID, end.transform).transform.position = new Vector3(5 * (i + 1), 0, 0);

        // DirtPlane is tagged so scripts can tell it apart.
        Make("DirtPlane", 0, 0, 20, null, typeof(Collider)).tag = "DirtPlane";
        Make("ResetZone", 0, -20, 0, null, typeof(Collider), typeof(ResetSpawn));
        GameObject arrow = Make("Arrow", null, typeof(Arrow));
        arrow.GetComponent<Arrow>().Strelka = Make("Strelka", arrow.transform);
        arrow.GetComponent<Arrow>().GPS = Make("GPS");
        // ArrowGPS is a child of GPS, not of the Arrow.
        arrow.GetComponent<Arrow>().ArrowGPS = Make("ArrowGPS", arrow.GetComponent<Arrow>().GPS.transform);

        ChangeCameraWindow cameras = Make("ChangeCameraWindow", null, typeof(ChangeCameraWindow)).GetComponent<ChangeCameraWindow>();
        cameras.Window = Hidden(Make("Window", cameras.transform));
        foreach (string b in CamButtons) Make(b + "_CamButton", cameras.Window.transform, typeof(Image), typeof(Button));
        // Index 0 is the off sprite and 1 the on sprite.
        cameras.Active = new[] { new Sprite { name = "cam_off" }, new Sprite { name = "cam_on" } };

        GameObject tuning = Make("ForTuning", null, typeof(ForTuningScript));
        tuning.GetComponent<ForTuningScript>().PortableFuelBank = Hidden(Make("PortableFuelBank", tuning.transform, typeof(FuelBankPortable)));
        ChangeColor color = Make("ChangeColor", null, typeof(ChangeColor)).GetComponent<ChangeColor>();
        // The model starts grey and newmat is red, so show on Model reveals whether the color
        // changed.
        color.newmat = new Material { name = "red" };
        color.models = new[] { Make("Model", color.transform, typeof(Renderer)) };
        color.models[0].GetComponent<Renderer>().material = new Material { name = "grey" };
        // The lamp trigger carries a Renderer whose enabled flag show reports.
        Make("TriggerLamp", 0, 0, 40, null, typeof(Renderer), typeof(ToggleObjectTrigger));
    }

    static GameObject Car(string name, int owner, Transform missionEnd)
    {
        GameObject car = Make(name, null, typeof(PhotonView));
        car.tag = "Car";
        // ownerId must be set before ControllerMP is added, because Awake runs on AddComponent and
        // reads isMine then.
        car.GetComponent<PhotonView>().ownerId = owner;
        car.AddComponent<ControllerMP>();
        Transform wheels = Make("Wheels", car.transform).transform;
        Transform dirt = Make("Dirt", car.transform, typeof(DirtOnWheel)).transform;
        for (int i = 0; i < 4; i++)
        {
            // Even wheels sit at x=-1 and odd at x=1. Wheels 0 and 1 sit at z=1.5, and 2 and 3 at
            // z=-1.5.
            GameObject wheel = Make("Wheel" + i, i % 2 == 0 ? -1 : 1, 0.5f, i < 2 ? 1.5f : -1.5f, wheels, typeof(WheelCollider));
            // The mirror child on the even (x=-1) wheels turns 180 degrees about y.
            Make("mirror", wheel.transform).transform.localRotation = Quaternion.Euler(0, i % 2 == 0 ? 180 : 0, 0);
            // Each wheel has a matching Collider0 to Collider3 under Dirt, carrying a Wheel
            // component.
            Make("Collider" + i, dirt, typeof(Collider), typeof(Wheel));
        }
        Transform body = Make("body", car.transform).transform;
        Make("Collider", body, typeof(Collider));
        Make("missions-objects", body, typeof(MissionCar)).GetComponent<MissionCar>().EndPointTransform = missionEnd;
        GameObject smoke = Make("Smoke", Make("Others", body).transform, typeof(Smoke));
        // Two exhausts start with emission off, and Smoke.EnableAll switches both.
        for (int i = 0; i < 2; i++) Make("Exhaust" + i, smoke.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>().enableEmission = false;
        // The Nick text floats 3 units above the body.
        Make("Nick", 0, 3, 0, body, typeof(TextMesh), typeof(RotateNick));
        return car;
    }
}
