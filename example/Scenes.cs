/*
 * Register hands Host a builder for each scene index, and Host runs it at the end of the frame in
 * which a load of that scene was asked for. The game builder makes the card and crop assets, then
 * the UI, environment, fields, farmer, cameras, drop zone and hand. It wires private serialized
 * fields through Set and keeps the objects in static fields for Player's screen. Prefabs and crop
 * models are taken out of the scene and enter it only as Instantiate copies. The child order set
 * here is what Player's fixed child indices rely on.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Builds scene 0 (main menu) and scene 1 (the game) with their assets, as the scene files would,
// and keeps the objects the screen and the tests read.
public static class Scenes
{
    public static GameLoader loader;
    public static GameManager gameManager;
    public static TextMeshProUGUI yearText, balanceText, statusText;
    public static Slider seasonSlider;
    public static EnvironmentManager environment;
    public static ParticleSystem[] rainSystems; // showers, rain, heavy rain
    public static Light sunLight;
    public static Field[] fields;
    public static Farmer farmer;
    public static CardDropZoneBehaviour zone;
    public static HandManager hand;
    public static CameraBehaviour cameraPivot;
    public static EnvCardSO[] deck;
    public static CropSO[] crops;

    public static void Register()
    {
        // A scene index that was never registered makes Host's lookup throw when that load takes
        // effect.
        Host.RegisterScene(0, BuildMainMenu);
        Host.RegisterScene(1, BuildGame);
    }

    // Sets a serialized field by name, private ones too, as a scene file does
    public static void Set(object target, string field, object value)
    {
        // GetField with NonPublic does not return private fields declared on a base class, so each
        // type up the chain is tried. A name found on none of them ends with type null and a
        // NullReferenceException.
        for (var type = target.GetType(); ; type = type.BaseType)
        {
            var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
            {
                info.SetValue(target, value);
                return;
            }
        }
    }

    static GameObject Make(string name, Transform parent = null, Vector3 position = default)
    {
        var gameObject = new GameObject(name);
        // With worldPositionStays false, the given position is local to the parent, so a field's
        // position is relative to the Fields object.
        gameObject.transform.SetParent(parent, false);
        gameObject.transform.localPosition = position;
        return gameObject;
    }

    static T Add<T>(string name, Transform parent = null, Vector3 position = default) where T : Component, new()
    {
        return Make(name, parent, position).AddComponent<T>();
    }

    static void BuildMainMenu()
    {
        // Its Play and Quit buttons call PlayGame and Quit.
        loader = Add<GameLoader>("Main Menu");
    }

    static void BuildGame()
    {
        // Effects are given as water, sun, soil: Heatwave is water -20, sun 30, soil -5.
        deck = new[]
        {
            Card("HeatwaveCard", "Heatwave", "Scorching sun dries the fields.", -20, 30, -5),
            Card("SunlightCard", "Sunlight", "A clear, sunny day.", -5, 20, 0),
            Card("PartiallyCloudyCard", "Partially Cloudy", "Sun between the clouds.", 0, 10, 2),
            Card("CloudyCard", "Cloudy", "A grey, still day.", 5, -5, 0),
            Card("ShowersCard", "Showers", "Light rain now and then.", 10, -5, 3),
            Card("RainCard", "Rain", "Steady rain soaks the soil.", 20, -10, 5),
            Card("HeavyRainCard", "Heavy Rain", "Downpours wash the soil away.", 30, -15, -5),
            Card("StormCard", "Storm", "Wind and hail batter the fields.", 25, -25, -12),
        };
        // After the name come start and end period, water, soil and sun consumption, price and
        // likelihood. For example, Wheat runs from period 1 to 4, uses 5 water, 4 soil and 6 sun,
        // and sells for 10.
        crops = new[]
        {
            Crop("WheatCrop", "Wheat", 1, 4, 5, 4, 6, 10, 2),
            Crop("CornCrop", "Corn", 2, 6, 6, 5, 7, 14, 1),
            Crop("PotatoCrop", "Potato", 4, 8, 4, 6, 3, 12, 1),
        };

        var canvas = Make("Canvas").transform;
        gameManager = Add<GameManager>("GameManager");
        // Each assignment also keeps the text in a static field, so Player reads the same objects
        // that GameManager writes.
        Set(gameManager, "yearText", yearText = Add<TextMeshProUGUI>("YearText", canvas));
        Set(gameManager, "balanceText", balanceText = Add<TextMeshProUGUI>("BalanceText", canvas));
        Set(gameManager, "statusText", statusText = Add<TextMeshProUGUI>("StatusText", canvas));
        Set(gameManager, "seasonSlider", seasonSlider = Add<Slider>("SeasonSlider", canvas));

        environment = Add<EnvironmentManager>("EnvironmentManager");
        rainSystems = new[] { "Showers", "Rain", "HeavyRain" }.Select(n => Add<ParticleSystem>(n, environment.transform)).ToArray();
        Set(environment, "_showersParticleSystem", rainSystems[0]);
        Set(environment, "_rainParticleSystem", rainSystems[1]);
        Set(environment, "_heavyRainParticleSystem", rainSystems[2]);
        Set(environment, "_globalLight", sunLight = Add<Light>("Sun"));
        sunLight.intensity = 0.66f;
        RenderSettings.skybox = new Material { name = "Skybox" };

        // Blank placeholders for the crop models, named after their CropSO assets
        var cropModels = crops.Select(c => Make(c.name)).ToList();
        // The models are not in the live scene, so scene loads leave them alone. GrowingLogic
        // finds one by name and instantiates a copy under its field.
        cropModels.ForEach(Host.KeepAsAsset);
        var fieldManager = Add<FieldManagerScript>("Fields");
        fields = Enumerable.Range(0, 6).Select(i =>
        {
            // Three fields to a row, 40 apart in x, with rows 50 apart in z: field 1 is at (50, 0,
            // 50) and field 6 at (130, 0, 100).
            var field = Add<Field>("Field " + (i + 1), fieldManager.transform, new Vector3(50 + 40 * (i % 3), 0, 50 + 50 * (i / 3)));
            Set(field, "environmentObj", environment.gameObject);
            Set(field.gameObject.AddComponent<GrowingLogic>(), "cropModels", cropModels);
            // Labels is the field's first child, because Player reads it with GetChild(0). Its
            // four texts are in the order Player prints them.
            var labels = Make("Labels", field.transform).transform;
            foreach (var label in new[] { "CropName", "SunInfo", "SoilInfo", "WaterInfo" })
            {
                Add<TextMeshProUGUI>(label, labels);
            }
            return field;
        }).ToArray();

        farmer = Add<Farmer>("Farmer", null, new Vector3(30, 0, 30));
        farmer.gameObject.tag = "Farmer";
        farmer.gameObject.AddComponent<Animator>();
        Set(farmer, "crops", crops);
        Set(farmer.gameObject.AddComponent<TractorDriver>(), "waypoints", fields.Select(f => f.transform).ToArray());

        var mainCamera = Add<Camera>("Main Camera", null, new Vector3(0, 0, -10));
        mainCamera.gameObject.tag = "MainCamera";
        mainCamera.orthographicSize = 8;

        // Three slots from the anchor, 4 apart; the box also covers where a fourth card would go.
        zone = Add<CardDropZoneBehaviour>("CardDropZone", null, new Vector3(0, 4, 5));
        zone.gameObject.tag = "CardDropZone";
        zone.gameObject.AddComponent<Animator>();
        // Centred on the zone, the box spans x from -9 to 9, so the anchor's slots at -4, 0 and 4
        // and a fourth at 8 all fall inside.
        zone.gameObject.AddComponent<BoxCollider>().size = new Vector3(18, 4, 1);
        // The anchor must stay the zone's first child, since Player skips child 0 when listing
        // cards.
        Make("SlotAnchor", zone.transform, new Vector3(-4, 0, 0));

        // With nine cards 2.5 apart, the hand runs from x -10 to x 10.
        hand = Add<HandManager>("Hand", null, new Vector3(-10, -4, 0));
        Set(hand, "cardPrefab", CardPrefab());
        Set(hand, "deck", deck);

        cameraPivot = Add<CameraBehaviour>("CameraPivot", null, new Vector3(90, 0, 75));
        cameraPivot.movementSpeed = 20;
        cameraPivot.rotationSpeed = 50;
        // The farm camera sits 40 up and 40 back from the pivot, so it follows the pivot's moves
        // and turns.
        Add<Camera>("FarmCamera", cameraPivot.transform, new Vector3(0, 40, -40));

        var overlay = Add<EffectOverlayManager>("EffectOverlay");
        Add<Image>("OverlayImage", Make("OverlayPanel", overlay.transform).transform);
    }

    static EnvCardSO Card(string asset, string cardName, string cardDes, float water, float sun, float soil)
    {
        var card = ScriptableObject.CreateInstance<EnvCardSO>();
        card.name = asset;
        card.cardName = cardName;
        card.cardDes = cardDes;
        card.cardSprite = new Sprite { name = asset + "Picture" };
        card.cardEffectWater = water;
        card.cardEffectSun = sun;
        card.cardEffectSoil = soil;
        return card;
    }

    public static CropSO Crop(string asset, string cropName, int startPeriod, int endPeriod, float water, float soil, float sun, float price, float likelihood)
    {
        var crop = ScriptableObject.CreateInstance<CropSO>();
        crop.name = asset;
        crop.cropName = cropName;
        crop.startPeriod = startPeriod;
        crop.endPeriod = endPeriod;
        crop.waterConsumption = water;
        crop.soilConsumption = soil;
        crop.sunConsumption = sun;
        crop.price = price;
        crop.likelihood = likelihood;
        return crop;
    }

    // Children: name, description, picture, sun, soil and water ranks, and the collider that is dragged.
    static GameObject CardPrefab()
    {
        // Player reads cards by these child indices: name 0, description 1, then the four images
        // in loop order, 2 to 5.
        var card = Add<CardBehaviorScript>("Card");
        card.cardNameText = Add<TextMeshProUGUI>("Name", card.transform);
        card.cardDesText = Add<TextMeshProUGUI>("Description", card.transform);
        foreach (var image in new[] { "cardImage", "cardSunRank", "cardSoilRank", "cardWaterRank" })
        {
            Set(card, image, Add<Image>(image, card.transform));
        }
        var ranks = new[] { "DownThree", "DownTwo", "DownOne", "Neutral", "UpOne", "UpTwo", "UpThree" };
        // Seven sprites run from DownThree to UpThree, and the one a card shows is printed by
        // name.
        Set(card, "rankSprites", ranks.Select(r => new Sprite { name = r }).ToArray());
        var collider = Add<BoxCollider>("Collider", card.transform);
        collider.size = new Vector3(2, 3, 0.2f);
        // Instantiate repoints references into the copied hierarchy, so each card copy's selection
        // script gets that copy's root.
        Set(collider.gameObject.AddComponent<CardSelectionScript>(), "parent", card.gameObject);
        Host.KeepAsAsset(card.gameObject);
        return card.gameObject;
    }
}
