/*
 * Checks the thresholds, once-only counts, turn sides, win and loss conditions, refusals and
 * back-key order that the gameplay rests on, using the same SceneTest scene as JobTests. Count
 * tallies how often one exact sound name was recorded. PressBack sends one Escape press and then
 * runs a frame.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules, branches and refusals that the jobs rest on.
/// </summary>
public class RuleTests : SceneTest
{
    static int Count(System.Collections.Generic.List<string> sounds, string name)
    {
        return sounds.FindAll(sound => sound == name).Count;
    }

    void PressBack()
    {
        // A frame must run after PressKey for the scripts to see the key through GetKeyDown.
        Engine.PressKey(KeyCode.Escape);
        Engine.Frame();
    }

    [Fact]
    public void A_board_push_follows_power_and_height_and_a_ball_counts_once()
    {
        HTarget[] boards = MakeBoards(2);
        // Tilting the first back board to 20 degrees lets Throw(3) at height 0.7 drop it and
        // score. The same ball then counts for nothing on the second board: one ball scores and
        // sounds once.
        Get<MeshCollider>(boards[0], "_backBoard").transform.eulerAngles = new Vector3(20, 0, 0);
        Ball ball = Throw(3);
        HitBoard(boards[0], ball, 0.7f);
        HitBoard(boards[1], ball, 0.7f);
        Engine.Run(0.4f);
        Assert.Equal(75f, Angle(boards[0]), 2);
        Assert.Equal(1, game.score);
        Assert.Equal(0f, Angle(boards[1]));
        Assert.Equal(1, Count(Sounds(), "_soundHitHTarget"));

        // A fresh Throw(3) at 0.7 on the untilted second board only pushes it to about 50 degrees
        // by 0.3 s and back to 0 by 0.7 s, scoring nothing. So the tilt made the first push strong
        // enough.
        HitBoard(boards[1], Throw(3), 0.7f);
        Engine.Run(0.3f);
        Assert.Equal(50f, Angle(boards[1]), 1);
        Engine.Run(0.4f);
        Assert.Equal(0f, Angle(boards[1]), 1);
        Assert.Equal(1, game.score);
    }

    [Fact]
    public void Fruits_are_dealt_big_then_middle_then_none_and_a_cannon_without_one_hides_its_fruits()
    {
        // Four cannons, two big fruit and one middle fruit are dealt in cannon order: two big (0
        // to 1), one middle (2 to 3), and none (-1) for the fourth, which then has no Fruits
        // children.
        Cannon[] cannons = { MakeCannon(false), MakeCannon(false), MakeCannon(false), MakeCannon(false) };
        game.missionFruitB = 2;
        game.missionFruitM = 1;
        scene.obstacleManager.setFruits();
        Assert.InRange(cannons[0]._selectFruits, 0, 1);
        Assert.InRange(cannons[1]._selectFruits, 0, 1);
        Assert.InRange(cannons[2]._selectFruits, 2, 3);
        Assert.Equal(-1, cannons[3]._selectFruits);
        Assert.Empty(cannons[3].GetComponentsInChildren<Fruits>());
    }

    [Fact]
    public void A_can_leaving_scores_only_in_challenge_the_round_clears_without_counted_cans_and_a_warning_can_loses_it()
    {
        // In STAGE a counted can leaving scores 0 and the round goes on. In CHALLENGE the other
        // counted can scores 1 and, with none left, wins the round. After reset, cans[2] leaving
        // loses it.
        Open(GameManager.GameMode.STAGE);
        Leave(scene.cans[0]);
        Assert.False(scene.cans[0].gameObject.activeSelf);
        Assert.Equal(0, game.score);
        Assert.True(game.isIngame);

        scene.gameManager.gameMode = GameManager.GameMode.CHALLENGE;
        Leave(scene.cans[1]);
        Assert.Equal(1, game.score);
        Assert.False(game.isIngame);
        Assert.False(game.isGameOver);

        game.reset();
        Leave(scene.cans[2]);
        Assert.False(game.isIngame);
        Assert.True(game.isGameOver);
    }

    [Fact]
    public void A_fruits_round_is_cleared_when_only_bombs_are_left_and_dealt_again_on_reset()
    {
        // The scene is rebuilt so the FRUITS type and both cannons are in place before the first
        // frame and before Open.
        Engine.Clear();
        scene = Scene.Build(3);
        scene.gameManager.gameType = GameManager.GameType.FRUITS;
        game.missionFruitB = 1;
        Cannon cannon = MakeCannon(false);
        Cannon bombs = MakeCannon(true);
        Engine.Frame();
        Open(GameManager.GameMode.STAGE);
        Ball ball = Throw();
        // The bomb cannon's fruit plays only the cannon sound and leaves one fruit to take. Taking
        // that fruit leaves none, but the round ends, won, only once the ball leaves.
        Hit(bombs.GetComponentsInChildren<Fruits>()[0], ball);
        Assert.Equal(new[] { "_soundCannonHit" }, Sounds());
        Assert.Equal(1, scene.obstacleManager.getLeftFruitsCount());

        Hit(cannon.GetComponentsInChildren<Fruits>()[0], ball);
        Assert.Equal(0, scene.obstacleManager.getLeftFruitsCount());
        Assert.True(game.isIngame);
        Leave(ball);
        Assert.False(game.isIngame);
        Assert.False(game.isGameOver);

        // reset deals again: one fruit is left and the bomb cannon has exactly one Fruits child.
        game.reset();
        Assert.Equal(1, scene.obstacleManager.getLeftFruitsCount());
        Assert.Single(bombs.GetComponentsInChildren<Fruits>());
    }

    [Fact]
    public void A_time_limited_round_alerts_once_past_three_quarters_and_is_lost_on_time()
    {
        // Unlimited balls leave the four-second _limit as the only way to end the round. At 3.2 s,
        // past three quarters of 4, the alert is on, pulsing and sounded once. By 4.2 s the round
        // is lost.
        game.isInfinityBall = true;
        game.mapTool._limit = 4;
        Open(GameManager.GameMode.STAGE);
        for (int i = 0; i < 4; i++)
        {
            Leave(Throw());
        }
        Engine.Run(3.2f);
        Image alert = Get<Image>(scene.ingame, "_imgAlert");
        Assert.True(alert.enabled);
        float alpha = alert.color.a;
        Engine.Run(0.5f);
        Assert.NotEqual(alpha, alert.color.a);
        Assert.Equal(1, Count(Sounds(), "_soundAlertStage"));
        Assert.True(game.isIngame);
        Engine.Run(0.5f);
        Assert.False(game.isIngame);
        Assert.True(game.isGameOver);
    }

    [Fact]
    public void The_challenge_best_is_kept_only_when_beaten()
    {
        // With a best of 5, ending the challenge at 3 keeps 5 and ending it at 7 replaces it.
        // cans[2] leaving ends the round.
        scene.playerInfo.challengeBestScore = 5;
        Open(GameManager.GameMode.CHALLENGE);
        game.score = 3;
        Leave(scene.cans[2]);
        Assert.Equal(5, scene.playerInfo.challengeBestScore);

        game.reset();
        game.score = 7;
        Leave(scene.cans[2]);
        Assert.Equal(7, scene.playerInfo.challengeBestScore);
    }

    [Fact]
    public void In_turn_modes_the_turn_passes_when_the_ball_is_used_up_or_after_ten_seconds()
    {
        // Using up the ball passes the turn to player 2 at once and opens the turn popup. After
        // the one-second alert, 9.5 s more keeps the turn with player 2, and 0.6 s more hands it
        // back, so the ten-second limit falls between those two times.
        Open(GameManager.GameMode.TWO_PLAYER);
        Engine.Run(5f);
        Leave(Throw());
        Assert.False(game.isMyTurn);
        Assert.Equal("TurnPopup", scene.OpenPopups());
        Assert.True(Get<GameObject>(scene.Popup<UITurnAlert>(), "_imgPlayer2Turn").activeSelf);
        Engine.Run(1.1f);
        Engine.Run(9.5f);
        Assert.False(game.isMyTurn);
        Engine.Run(0.6f);
        Assert.True(game.isMyTurn);
        Assert.Equal("TurnPopup", scene.OpenPopups());
    }

    [Fact]
    public void Drums_score_nothing_for_a_grounded_ball_explode_their_neighbours_and_sound_each_landing()
    {
        Open(GameManager.GameMode.STAGE);
        // The drum 2 units away counts as a neighbour and the one 10 units away does not.
        Drum near = MakeDrum(new Vector3(0, 3, 10));
        Drum close = MakeDrum(new Vector3(2, 3, 10));
        Drum far = MakeDrum(new Vector3(10, 3, 10));
        Engine.Frame();
        Ball ball = Throw();
        // A ball that has touched the ground scores nothing on a drum and leaves it standing.
        Hit(ball, scene.ground.transform);
        Hit(near, ball);
        Assert.Equal(0, game.score);
        Assert.True(near.gameObject.activeSelf);

        // A hit through the hitbox scores 2, for the struck drum and its close neighbour, and a
        // ball is ready at once.
        DrumHitbox hitbox = Scene.Child("Hitbox", near.transform).AddComponent<DrumHitbox>();
        Engine.Set(hitbox, "_drum", near);
        Enter(hitbox, Throw());
        Assert.NotNull(ReadyBall());
        Assert.Equal(2, game.score);
        Assert.False(close.gameObject.activeSelf);
        Assert.True(far.gameObject.activeSelf);

        // The landing sound plays once per drum: two landings give one sound, and after reset a
        // landing gives another.
        Hit(far, scene.ground.transform);
        Hit(far, scene.ground.transform);
        Assert.Equal(1, Count(Sounds(), "_soundDrumHitGround"));
        far.reset();
        Hit(far, scene.ground.transform);
        Assert.Equal(2, Count(Sounds(), "_soundDrumHitGround"));
    }

    [Fact]
    public void Fireball_panels_score_for_the_side_whose_turn_it_is_and_the_multi_panel_records_the_drop()
    {
        Open(GameManager.GameMode.TWO_PLAYER);
        // When it is not my turn, the 4-point panel scores to enemyScore. A second, 1-point panel
        // drops for the same ball, but the total stays 4.
        game.isMyTurn = false;
        game.itemFireball();
        Ball ball = Throw();
        Enter(MakePanel<FireballTagPanel>(4, new Vector3(0, 2, 10)), ball);
        Assert.Equal(4, game.enemyScore);
        FireballTagPanel one = MakePanel<FireballTagPanel>(1, new Vector3(2, 2, 10));
        Enter(one, ball);
        Assert.False(one.transform.parent.gameObject.activeSelf);
        Assert.Equal(4, game.enemyScore + game.score);

        // In MULTI the multi panel ignores the ball while it is not my turn. On my turn it scores
        // 5 and records a down fireball hit at target index 2.
        scene.gameManager.gameMode = GameManager.GameMode.MULTI;
        FireballTagMultiPanel multi = MakePanel<FireballTagMultiPanel>(5, new Vector3(4, 2, 10));
        multi._index = 2;
        Enter(multi, ball);
        Assert.True(multi.transform.parent.gameObject.activeSelf);
        game.isMyTurn = true;
        Enter(multi, ball);
        Assert.Equal(5, game.score);
        Assert.True(ReplaySystem.Instance._isDown && ReplaySystem.Instance._isFireball);
        Assert.Equal(new[] { 2 }, ReplaySystem.Instance._targetIndex);
    }

    [Fact]
    public void The_shop_refuses_gold_without_enough_diamonds_and_the_back_key_closes_that_first()
    {
        // 400 diamonds fall short of the 500 the first gold pack costs, so buyGold opens
        // _needDiamondPopup and changes nothing. The first back press closes only that inner popup
        // and the second closes the shop.
        scene.playerInfo.diamond = 400;
        scene.uiManager.showPopup("ShopPopup", 1, true);
        UIShopPopup shop = scene.Popup<UIShopPopup>();
        shop.buyGold(0);
        Assert.True(Get<GameObject>(shop, "_needDiamondPopup").activeSelf);
        Assert.Equal(0, scene.playerInfo.gold);
        Assert.Equal(400, scene.playerInfo.diamond);

        PressBack();
        Assert.False(Get<GameObject>(shop, "_needDiamondPopup").activeSelf);
        Assert.True(shop.gameObject.activeSelf);
        PressBack();
        Assert.False(shop.gameObject.activeSelf);
        Assert.False(Adapter.Instance.isBanner);
    }

    [Fact]
    public void Pause_is_refused_in_multi_and_over_a_popup_and_the_app_pausing_pauses()
    {
        // Pause opens nothing over the mission popup or in MULTI. With no popup open, the
        // application pausing opens the pause popup.
        scene.Play(GameManager.GameMode.STAGE);
        scene.ingame.pause();
        Assert.Equal("MissionPopup", scene.OpenPopups());
        scene.uiManager.closePopups();
        Engine.ApplicationPause(true);
        Assert.Equal("PausePopup", scene.OpenPopups());

        scene.uiManager.closePopups();
        scene.gameManager.gameMode = GameManager.GameMode.MULTI;
        scene.ingame.pause();
        Assert.Equal("none", scene.OpenPopups());
    }

    [Fact]
    public void PrevStage_never_goes_below_level_one()
    {
        // At level 1, prevStage keeps level 1 and leaves the label as it was.
        Open(GameManager.GameMode.STAGE);
        scene.ingame.prevStage();
        Assert.Equal(1, scene.playerInfo.level);
        Assert.Equal("Level : 1 ", Get<Text>(scene.ingame, "_txtLevel").text);
    }

    [Fact]
    public void The_back_key_goes_to_the_top_popup_else_to_the_screen()
    {
        // The first back press turns the mission popup into the tutorial, and the tutorial stays
        // open after a second press. With no popup, back pauses at time scale 0, and pressing
        // again closes the pause and restores scale 1.
        scene.Play(GameManager.GameMode.STAGE);
        PressBack();
        Assert.Equal("TutorialPopup", scene.OpenPopups());
        PressBack();
        Assert.Equal("TutorialPopup", scene.OpenPopups());

        scene.uiManager.closePopups();
        PressBack();
        Assert.Equal("PausePopup", scene.OpenPopups());
        Assert.Equal(0f, Time.timeScale);
        PressBack();
        Assert.Equal("none", scene.OpenPopups());
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void A_japanese_device_gets_the_japanese_art()
    {
        // The UI culture is ja-JP only while Build runs and is restored in finally even if Build
        // throws. So the pause and shop art must be chosen as the scene is built.
        CultureInfo culture = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("ja-JP");
        try
        {
            Build();
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
        Open(GameManager.GameMode.STAGE);
        scene.ingame.pause();
        UIPausePopup pause = scene.Popup<UIPausePopup>();
        Assert.Same(Get<Sprite>(pause, "_sprExitJa"), Get<Image>(pause, "_imgExit").sprite);
        Assert.Same(Get<Sprite>(pause, "_sprEffectOnJa"), Get<Image>(pause, "_imgEffect").sprite);

        scene.uiManager.showPopup("ShopPopup", 0, true);
        UIShopPopup shop = scene.Popup<UIShopPopup>();
        Assert.Same(Get<Sprite>(shop, "_sprShopJa"), Get<Image>(shop, "_imgShop").sprite);
    }
}
