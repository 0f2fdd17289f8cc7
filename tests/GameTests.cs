/*
 * Drives the farming game end to end: each test registers and loads scenes through Scenes, runs
 * frames with Host.Frame, sends input with Player.Do, then checks scene objects and GameManager
 * state. StartGame loads scene 1, runs one frame, overwrites the start balance, deck and crop
 * list, and only then calls Player.Wait, so play continues with the overridden values. Helpers
 * such as Frames and FinishFarmersTurn step frames until a time or a phase is reached. Because the
 * engine's state is static and shared, tests reset what they change, such as Host.quit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Xunit;
using Phase = GameManager.RoundPhases;

// The engine's objects are static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds its scene through the example and runs frames, as the player's game does.
public class GameTests
{
    /// <summary>
    /// Expression-bodied, so each access reads Scenes.gameManager anew and follows the scene loaded
    /// by the current test.
    /// </summary>
    static GameManager Gm => Scenes.gameManager;

    // Sets what would be drawn at random (the crops, the deck) and the start balance, then starts the game.
    static void StartGame(double startBalance = 100, string card = null, params CropSO[] crops)
    {
        Scenes.Register();
        SceneManager.LoadScene(1);
        Host.Frame();
        Scenes.Set(Gm, "startBalance", startBalance);
        if (card != null)
        {
            // First throws InvalidOperationException if no card in Scenes.deck has that name.
            Scenes.Set(Scenes.hand, "deck", new[] { Scenes.deck.First(c => c.name == card) });
        }
        if (crops.Length > 0)
        {
            Scenes.Set(Scenes.farmer, "crops", crops);
        }
        Player.Wait();
    }

    static void Frames(float seconds)
    {
        // t grows by Time.deltaTime on each pass, so any positive seconds runs at least one frame,
        // and zero or less runs none.
        for (float t = 0; t < seconds; t += Time.deltaTime)
        {
            Host.Frame();
        }
    }

    static void FinishFarmersTurn()
    {
        // Returns at once if the phase is already EndTurn; otherwise it steps one frame at a time,
        // with no frame limit.
        while (Gm.currentPhase != Phase.EndTurn)
        {
            Host.Frame();
        }
    }

    static IEnumerable<string> Labels(Field field) =>
        Enumerable.Range(0, 4).Select(i => field.transform.GetChild(0).GetChild(i).GetComponent<TMP_Text>().text);

    [Fact]
    public void MainMenu_PlayLoadsTheGame_MenuReturns_QuitQuits()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        Player.Wait();
        Player.Do("play");
        Assert.Equal(1, Host.sceneIndex);
        Assert.Equal("Year 1", Scenes.yearText.text);
        // "C" formats with the current culture, so the expected text matches whatever culture runs
        // the tests.
        Assert.Equal(100.0.ToString("C"), Scenes.balanceText.text);
        Assert.Equal("Plan the Weather...", Scenes.statusText.text);
        Player.Do("menu");
        Assert.Equal(0, Host.sceneIndex);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<GameManager>());
        Player.Do("quit");
        Assert.True(Host.quit);
        // Host.quit is static and would stay set for later tests.
        Host.quit = false;
    }

    [Fact]
    public void Hand_IsDealtNineLoadedCards()
    {
        StartGame();
        var cards = UnityEngine.Object.FindObjectsOfType<CardBehaviorScript>();
        Assert.Equal(9, cards.Length);
        Assert.All(cards, c =>
        {
            Assert.Same(Scenes.hand.transform, c.transform.parent);
            Assert.Equal(c.cardSO.cardName, c.cardNameText.text);
            Assert.Equal(c.cardSO.cardDes, c.cardDesText.text);
            // Child 2 of each card holds its artwork image.
            Assert.Same(c.cardSO.cardSprite, c.transform.GetChild(2).GetComponent<Image>().sprite);
        });
    }

    // The cases in LoadRank's comment, with rankThreshold 5
    [Theory]
    [InlineData(3f, "UpOne")]
    [InlineData(5f, "UpTwo")]
    [InlineData(10f, "UpTwo")]
    [InlineData(12f, "UpThree")]
    [InlineData(-3f, "DownOne")]
    [InlineData(-5f, "DownTwo")]
    [InlineData(-11f, "DownThree")]
    [InlineData(float.NaN, "DownThree")]
    public void LoadCard_ShowsEachEffectsRank(float sunEffect, string rank)
    {
        StartGame();
        var card = UnityEngine.Object.FindObjectsOfType<CardBehaviorScript>()[0];
        card.cardSO = ScriptableObject.CreateInstance<EnvCardSO>();
        card.cardSO.cardEffectSun = sunEffect;
        card.LoadCard();
        // Children 3 to 5 hold one rank image per effect, the first for sun; the new card's other
        // effects are left unset and show Neutral.
        var ranks = Enumerable.Range(3, 3).Select(i => card.transform.GetChild(i).GetComponent<Image>().sprite.name);
        Assert.Equal(new[] { rank, "Neutral", "Neutral" }, ranks);
    }

    [Fact]
    public void DraggedCard_TakesTheNextSlot_OrGoesBackToItsHandSlot()
    {
        StartGame();
        Transform hand = Scenes.hand.transform, zone = Scenes.zone.transform;
        var first = hand.GetChild(0);
        Player.Do("drag 1");
        Assert.Same(zone, first.parent);
        Assert.Equal(zone.GetChild(0).position, first.position);

        // The first card has left the hand, so child 0 is now the next card.
        var second = hand.GetChild(0);
        var slot = second.position;
        Player.Do("drop 1");
        // A dropped card goes back to the parent and position it had in the hand.
        Assert.Same(hand, second.parent);
        Assert.Equal(slot, second.position);

        Gm.currentPhase = Phase.EndYear;
        // In EndYear a drag is refused and the card stays in its hand slot.
        Player.Do("drag 1");
        Assert.Same(hand, second.parent);
        Assert.Equal(slot, second.position);

        Gm.currentPhase = Phase.Planing;
        Player.Do("drag 1");
        // The second card goes to the next slot, 4 units along x from the zone's first child.
        Assert.Equal(zone.GetChild(0).position + 4 * Vector3.right, second.position);
        Player.Do("drag 1");
        // The first and second cards plus this third one fill the zone.
        Assert.True(Scenes.zone.IsFull());
        var fourth = hand.GetChild(0);
        slot = fourth.position;
        // A card dragged onto a full zone goes back to its hand slot.
        Player.Do("drag 1");
        Assert.Same(hand, fourth.parent);
        Assert.Equal(slot, fourth.position);
    }

    [Fact]
    public void Round_PlaysEachCardsWeather_UpdatesTheFields_AndAdvancesTheTurn()
    {
        // At a balance of 1000 the decay skips the farmer's care every time.
        var wheat = Scenes.Crop("WheatCrop", "Wheat", 1, 9, 5, 0, 0, 10, 1);
        StartGame(1000, "RainCard", wheat);
        Player.Do("drag 1");
        Player.Do("drag 1");
        // With two of three slots filled, "go" does not start a round: the turn stays 1 and the
        // zone keeps its three children.
        Player.Do("go");
        Assert.Equal(1, Gm.curTurnNum);
        Assert.Equal(3, Scenes.zone.transform.childCount);

        Player.Do("drag 1");
        var played = UnityEngine.Object.FindObjectsOfType<CardBehaviorScript>().Where(c => c.transform.parent == Scenes.zone.transform).ToList();
        // With the zone full, one "go" plays the three cards over turns 1 to 3, ending on turn 4
        // in Planing with each card discarded and one child left in the zone.
        Player.Do("go");
        Assert.Equal(4, Gm.curTurnNum);
        Assert.Equal(Phase.Planing, Gm.currentPhase);
        Assert.Equal(1, Scenes.zone.transform.childCount);
        Assert.All(played, c => Assert.Equal(CardBehaviorScript.Status.Discarded, c.cardStatus));
        Assert.Equal(0.2f, Scenes.sunLight.intensity, 5);
        Assert.Equal(new[] { false, true, false }, Scenes.rainSystems.Select(r => r.isPlaying));
        // Planted on turn 1, each field took the rain's +20% water on turns 2 and 3: (0.6 * 1.2 - 0.05) * 1.2 - 0.05
        Assert.All(Scenes.fields, f =>
        {
            Assert.Same(wheat, f.cropType);
            // 0.6 × 1.2 = 0.72, less 0.05 is 0.67; 0.67 × 1.2 = 0.804, less 0.05 is 0.754.
            Assert.Equal(0.754f, f.waterLevel, 3);
        });
    }

    [Fact]
    public void FarmersTurn_PlantsOnTheStartTurn_PaysForCare_HarvestsOnTheEndTurn_AndDrivesTheTractor()
    {
        // At a balance of 0 the farmer always tends, and a crop of likelihood 0 is never drawn.
        var wheat = Scenes.Crop("WheatCrop", "Wheat", 1, 2, 5, 0, 0, 10, 1);
        StartGame(0, null, Scenes.Crop("CornCrop", "Corn", 1, 2, 0, 0, 0, 14, 0), wheat);
        var fields = Scenes.fields;
        // 0.6 * 0.65 / 0.5² is over 1, so every field is fertilized.
        Array.ForEach(fields, f => f.fertilityLevel = 0.5f);
        var tractor = Scenes.farmer.transform;
        // Measured before the turn starts, so the check after 0.2 seconds shows the tractor moving
        // toward the first field.
        var toFirstField = (fields[0].transform.position - tractor.position).magnitude;
        Gm.currentPhase = Phase.FarmersTurn;
        Scenes.farmer.PlayFarmer();
        Frames(0.2f);
        Assert.True((fields[0].transform.position - tractor.position).magnitude < toFirstField);
        FinishFarmersTurn();
        Assert.All(fields, f => Assert.Same(wheat, f.cropType));
        // An argument of 0 adds nothing, so the call reads the total: six fields at 10 + 0.5 each
        // give 63.
        Assert.Equal(6 * (10 + 0.5), Gm.TurnExpanses(0), 3);
        // The tractor ends the turn on the last of the six fields.
        Assert.Equal(fields[5].transform.position, tractor.position);

        // Turn 2 is the end turn the test's name refers to, so this farmer's turn harvests every
        // field and books a profit.
        Gm.curTurnNum = 2;
        FieldManagerScript.Instance.UpdateFields(0, 0, 0);
        Gm.currentPhase = Phase.FarmersTurn;
        Scenes.farmer.PlayFarmer();
        FinishFarmersTurn();
        Assert.All(fields, f => Assert.Null(f.cropType));
        Assert.True(Gm.TurnProfits(0) > 0);
    }

    [Fact]
    public void Field_UpdatesLevelsAndYield_DecaysBelowZero_AndGrowsAndHarvestsItsCrop()
    {
        StartGame();
        var field = Scenes.fields[0];
        var wheat = Scenes.Crop("WheatCrop", "Wheat", 1, 4, 5, 0, 0, 10, 1);
        // Plant returns the 10 checked here, and the crop model starts at zero scale.
        Assert.Equal(10f, field.Plant(wheat));
        var model = field.transform.GetChild(1);
        Assert.Equal("WheatCrop", model.name);
        Assert.Equal(Vector3.zero, model.localScale);

        Gm.curTurnNum = 3;
        // UpdateLevels' example: water 0.6, update 0.2 and consumption 5 give 0.67.
        field.UpdateLevels(0.2f, 0, 0);
        Assert.Equal(2f / 3, model.localScale.x, 3);
        Assert.Equal(new[] { "Wheat", "Sun info: 0.65", "Soil info: 0.70", "Water info: 0.67" }, Labels(field));

        // Water below zero adds no yield and takes health to 0.7:
        // (0.11 * 0.33 * (0.67 + 0.65 + 0.7) + 0.11 * 0.33 * (0.65 + 0.7)) * price 10 * 0.7
        field.UpdateLevels(-2, 0, 0);
        // 0.0363 × 2.02 ≈ 0.0733 and 0.0363 × 1.35 ≈ 0.0490 sum to 0.1223, and × 10 × 0.7 gives
        // about 0.856.
        Assert.Equal(0.8563f, field.Harvest(), 3);
        // The field's child count drops to 1 only after a frame runs.
        Host.Frame();
        Assert.Equal(1, field.transform.childCount);
        Assert.Equal(new[] { "Empty Field", "Sun info: --.--", "Soil info: --.--", "Water info: --.--" }, Labels(field));
        // A replanted crop starts with no yield of its own.
        field.Plant(wheat);
        Assert.Equal(0f, field.Harvest());
    }

    [Fact]
    public void Turns_MakeThreeSeasons_AndTheStatusFollowsThePhase()
    {
        StartGame();
        var statuses = new Dictionary<Phase, string>
        {
            [Phase.StartTurn] = "Applying Weather...", [Phase.FarmersTurn] = "Farmer Working...", [Phase.EndTurn] = "Wait..."
        };
        foreach (var (phase, status) in statuses)
        {
            Gm.currentPhase = phase;
            // One frame lets the status text follow the phase set directly above.
            Host.Frame();
            Assert.Equal(status, Scenes.statusText.text);
        }

        var seasons = new List<float>();
        for (int turn = 2; turn <= 9; turn++)
        {
            Gm.NextTurn();
            Assert.Equal(Phase.Planing, Gm.currentPhase);
            seasons.Add(Scenes.seasonSlider.value);
        }
        // NextTurn from turn 1 reaches turns 2 to 9: turns 2 and 3 are season 1, 4 to 6 season 2,
        // and 7 to 9 season 3.
        Assert.Equal(new float[] { 1, 1, 2, 2, 2, 3, 3, 3 }, seasons);
        Gm.NextTurn();
        // The ninth NextTurn ends the year, and the EndYear status shows only after a frame.
        Host.Frame();
        Assert.Equal(Phase.EndYear, Gm.currentPhase);
        Assert.Equal("Reviewing Year 1...", Scenes.statusText.text);
    }

    [Fact]
    public void YearReview_ShowsTheTotals_SpaceAppliesThem_AndYearTwoStartsWithANewHand()
    {
        StartGame();
        var firstHand = UnityEngine.Object.FindObjectsOfType<CardBehaviorScript>();
        Gm.TurnProfits(50);
        Gm.TurnExpanses(20);
        // Turn 9 of phase 3, so the next NextTurn opens the year review.
        Gm.curTurnNum = 9;
        Gm.curPhaseNum = 3;
        Gm.NextTurn();
        Player.Wait();
        Assert.Equal($"(+{50.0:C}; -{20.0:C})", Scenes.balanceText.text);

        Player.Do("space");
        // Space applies the totals: 100 + 50 − 20 = 130.
        Assert.Equal(130.0.ToString("C"), Scenes.balanceText.text);
        Assert.Equal("Year 2", Scenes.yearText.text);
        Assert.Equal(1, Gm.curTurnNum);
        Assert.Equal(1f, Scenes.seasonSlider.value);
        Assert.Equal(Phase.Planing, Gm.currentPhase);
        var newHand = UnityEngine.Object.FindObjectsOfType<CardBehaviorScript>();
        Assert.Equal(9, newHand.Length);
        // The second year's nine cards are all new objects; none of the first hand is reused.
        Assert.Empty(newHand.Intersect(firstHand));
    }

    [Fact]
    public void Camera_MovesOnTheGround_WithinItsSquare_AndTurns()
    {
        StartGame();
        var pivot = Scenes.cameraPivot.transform;
        Player.Do("d");
        Assert.Equal(110f, pivot.position.x, 2);
        Player.Do("s");
        Player.Do("s");
        Player.Do("s");
        Assert.Equal(30f, pivot.position.z);
        Player.Do("e");
        Assert.Equal(50f, pivot.eulerAngles.y, 3);
        // The farm camera orbits the pivot.
        Assert.Equal(-40 * MathF.Sin(50 * MathF.PI / 180), pivot.GetChild(0).position.x - pivot.position.x, 3);
    }

    [Fact]
    public void Weather_PlaysOneRainSystemAtMost_AndFadesTheSunlightOverHalfASecond()
    {
        StartGame();
        var environment = Scenes.environment;
        for (int amount = 0; amount <= 3; amount++)
        {
            environment.SetRainAmount(amount);
            // Amount n plays only the nth rain system, and amount 0 plays none.
            Assert.Equal(Enumerable.Range(1, 3).Select(i => i == amount), Scenes.rainSystems.Select(r => r.isPlaying));
        }
        environment.SetRainAmount(7);
        // An amount above 3 still plays the third system.
        Assert.True(Scenes.rainSystems[2].isPlaying);

        environment.FadeSunlight(0.2f);
        Frames(0.2f);
        // Halfway through, the intensity lies between the target 0.2 and 0.65.
        Assert.InRange(Scenes.sunLight.intensity, 0.21f, 0.65f);
        Frames(0.4f);
        // After 0.6 seconds in all, past the half-second fade, the intensity has reached its
        // target.
        Assert.Equal(0.2f, Scenes.sunLight.intensity, 5);
        // The skybox exposure ends at the same value as the sunlight.
        Assert.Equal(0.2f, RenderSettings.skybox.GetFloat(Shader.PropertyToID("_Exposure")), 5);
    }
}
