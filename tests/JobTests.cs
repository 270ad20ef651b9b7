/*
 * Drives each part of the game once through its ordinary use, on the scene that the SceneTest base
 * builds. Each test makes or picks objects and fakes contacts with Hit, Enter and Leave. It
 * advances time with Engine.Run or Engine.Frame. It then checks positions, scores, flags, label
 * texts and the list of sound names that Sounds() returns in play order. Private fields are read
 * through Get and written through Engine.Set by their names as strings, so renaming such a field
 * breaks these tests only when they run, not when they compile.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each job of the game, played on the example's scene.
/// </summary>
public class JobTests : SceneTest
{
    [Fact]
    public void Cans_patrol_their_leg_sound_on_a_ball_and_stop_once_a_contact_ends()
    {
        // The fifth and sixth arguments become _extPos and _extraValue, as the ObstacleManager
        // test shows. Starting from x 0, the can is expected at x 1 after one second and at x 2,
        // the end point's x, after two.
        Can can = scene.obstacleManager.createObstacle(Obstacle.ObstacleType.CAN, new Vector3(0, 1, 5),
            Vector3.zero, Vector3.one, new Vector3(2, 1, 5), 2, 0, 0).GetComponent<Can>();
        Engine.Run(1f);
        Assert.Equal(1f, can.transform.position.x, 2);
        Engine.Run(1f);
        Assert.Equal(2f, can.transform.position.x, 2);

        // Exactly one sound is expected for the two hits, so a contact with the ground, unlike one
        // with a ball, plays nothing.
        Hit(can, scene.balls[0]);
        Hit(can, scene.ground.transform);
        Assert.Equal(new[] { "_soundCanHit" }, Sounds());

        // Exact equality after half a second means that ending the ball contact stops the patrol
        // outright.
        can.gameObject.SendMessage("OnCollisionExit", new Collision(scene.balls[0].gameObject));
        float stopped = can.transform.position.x;
        Engine.Run(0.5f);
        Assert.Equal(stopped, can.transform.position.x);
    }

    [Fact]
    public void Cannons_deal_a_fruit_that_waits_flies_and_falls_back_and_a_hit_deals_anew()
    {
        Cannon cannon = MakeCannon(false);
        game.missionFruitB = 1;
        game.missionFruitS = 1;
        // One cannon with one big and one small fruit wanted gets the big one, whose _selectFruits
        // is 0 or 1. Indexes 2 to 3 are middle fruit and 4 to 5 small, as the asserts here and in
        // RuleTests show.
        scene.obstacleManager.setFruits();
        Fruits fruit = Assert.Single(cannon.GetComponentsInChildren<Fruits>());
        Assert.InRange(cannon._selectFruits, 0, 1);

        // One launch cycle is expected to run as follows: at rest at 0.4 s, above 1 at 0.9 s,
        // below -0.5 at 1.7 s, and back above 0 at 2.3 s. A fire sound plays at each launch, so
        // two launches fall inside those 2.3 seconds.
        Engine.Run(0.4f);
        Assert.Equal(0f, fruit.transform.localPosition.y);
        Engine.Run(0.5f);
        Assert.True(fruit.transform.localPosition.y > 1);
        Engine.Run(0.8f);
        Assert.True(fruit.transform.localPosition.y < -0.5f);
        Engine.Run(0.6f);
        Assert.True(fruit.transform.localPosition.y > 0);
        Assert.Equal(new[] { "_soundFruitFire", "_soundFruitFire" }, Sounds());

        // The position is taken before the hit because a collider is expected to remain near that
        // spot. The hit then deals the small fruit (index 4 to 5) and brings the small mission
        // count to 0.
        Vector3 at = fruit.transform.position;
        Hit(fruit, scene.balls[0]);
        Assert.Equal("_soundFruitHit", Sounds()[2]);
        Assert.NotNull(FindNear<Collider>(at));
        Assert.InRange(cannon._selectFruits, 4, 5);
        Assert.Equal(0, game.missionFruitS);
    }

    [Fact]
    public void Drums_speed_up_rolling_down_hold_while_frozen_and_score_a_ball_hit()
    {
        // Velocity pointing down and back marks the drum as rolling down. One fixed step must turn
        // z = -1 into -1.1, checked to four decimals.
        scene.Play(GameManager.GameMode.STAGE);
        Drum drum = MakeDrum(new Vector3(0, 3, 10));
        Rigidbody body = drum.GetComponent<Rigidbody>();
        body.velocity = new Vector3(0, -1, -1);
        Engine.Frame(Engine.FixedStep);
        Assert.Equal(-1.1f, body.velocity.z, 4);

        // The position is read only after one frame under freeze, and the next half second must
        // not move the drum at all.
        game.isFreeze = true;
        Engine.Frame(Engine.FixedStep);
        Vector3 held = drum.transform.position;
        Engine.Run(0.5f);
        Assert.Equal(held, drum.transform.position);
        game.isFreeze = false;

        // Unlike in the round test, where no ball is ready until the thrown one leaves, a ball
        // spent on a drum is replaced at once.
        Ball ball = Throw();
        Hit(drum, ball);
        Assert.Equal(1, game.score);
        Assert.False(drum.gameObject.activeSelf);
        Assert.False(ball.gameObject.activeSelf);
        Assert.NotNull(ReadyBall());
        Assert.Contains("_soundDrumHit", Sounds());
    }

    [Fact]
    public void Boards_fall_and_score_on_a_strong_hit_swing_back_on_a_weak_one_and_stand_up_when_all_are_down()
    {
        // Throw(5) and Throw(1) at the same height, 0.1, separate a strong hit from a weak one.
        // The strong hit drops its board to 75 degrees and scores 1. The weak hit swings its board
        // back to 0 within one second.
        HTarget[] boards = MakeBoards(3);
        HitBoard(boards[0], Throw(5), 0.1f);
        HitBoard(boards[1], Throw(1), 0.1f);
        Engine.Run(0.4f);
        Assert.True(boards[0].isHit());
        Assert.Equal(75f, Angle(boards[0]), 2);
        Assert.Equal(1, game.score);
        Engine.Run(0.6f);
        Assert.Equal(0f, Angle(boards[1]), 2);

        // Knocking down the last two boards leaves all three down, so the score reaches 3. Within
        // the same 0.4 s the first board is expected to be standing again.
        HitBoard(boards[1], Throw(5), 0.1f);
        HitBoard(boards[2], Throw(5), 0.1f);
        Engine.Run(0.4f);
        Assert.Equal(3, game.score);
        Assert.False(boards[0].isHit());

        // With _htargetBig at 1, resizing must leave exactly two of the three boards on the
        // _smallTarget mesh, so one board uses another mesh.
        game.mapTool._htargetBig = 1;
        boards[0].transform.parent.GetComponent<HTargetManager>().setHTargetSize();
        Assert.Equal(2, System.Array.FindAll(boards,
            board => Get<MeshFilter>(board, "_meshFilter").mesh == Get<Mesh>(board, "_smallTarget")).Length);
    }

    [Fact]
    public void A_bomb_hit_releases_the_parachute_and_leaving_the_area_hides_it_and_checks_the_round()
    {
        Open(GameManager.GameMode.STAGE);
        Parasuit parasuit = Scene.Make<Parasuit>("Parasuit", scene.obstacleManager.transform);
        parasuit.transform.position = new Vector3(0, 5, 10);
        parasuit.gameObject.AddComponent<Rigidbody>();
        Bomb bomb = Scene.Child("Bomb", parasuit.transform).AddComponent<Bomb>();
        // Links the bomb to the parachute by filling its _parasuit field by name.
        Engine.Set(bomb, "_parasuit", parasuit);
        // The parachute must stay at y 5 after a ground hit, so only a ball releases it. After the
        // ball hit it is expected below 5 within half a second.
        Hit(bomb, scene.ground.transform);
        Engine.Run(0.5f);
        Assert.Equal(5f, parasuit.transform.position.y);

        Hit(bomb, Throw());
        Engine.Run(0.5f);
        Assert.True(parasuit.transform.position.y < 5);

        // cans[0] and cans[1] are the counted obstacles, and cans[2] is not, as the
        // ObstacleManager test shows. With both off, the bomb leaving ends the round without
        // losing it.
        scene.cans[0].gameObject.SetActive(false);
        scene.cans[1].gameObject.SetActive(false);
        Leave(bomb);
        Assert.False(parasuit.gameObject.activeSelf);
        Assert.False(game.isIngame);
        Assert.False(game.isGameOver);
    }

    [Fact]
    public void Fireball_panels_drop_on_a_fireball_and_show_a_rising_fading_number()
    {
        Open(GameManager.GameMode.CHALLENGE);
        FireballTagPanel panel = MakePanel<FireballTagPanel>(3, new Vector3(0, 2, 10));
        GameObject board = panel.transform.parent.gameObject;
        // The panel is worth 3. Its text gets font size 40 so the popped number can be checked for
        // taking the same size.
        Get<TextMesh>(panel, "_text").fontSize = 40;
        FireballTag tag = Scene.Make<FireballTag>("Tag", Scene.Child("Sign", board.transform).transform);

        // Without the fireball item, a ball passes through panel and tag and the board stays up.
        Ball ball = Throw();
        Enter(panel, ball);
        Enter(tag, ball);
        Assert.True(board.activeSelf);

        // After itemFireball, the next ball takes down the tag's sign and then the board, scoring
        // the panel's 3.
        game.itemFireball();
        ball = Throw();
        Enter(tag, ball);
        Assert.False(tag.transform.parent.gameObject.activeSelf);
        Enter(panel, ball);
        Assert.False(board.activeSelf);
        Assert.Equal(3, game.score);

        // The number is looked for at z 9.8, just in front of the panel at z 10. After 0.45 s it
        // reads +3, has risen to about 2.2 and has faded to alpha about 0.5. After 0.95 s in total
        // it is gone.
        Vector3 at = new Vector3(0, 2, 9.8f);
        TextMesh number = FindNear<TextMesh>(at);
        Assert.Equal("+3", number.text);
        Assert.Equal(40, number.fontSize);
        Engine.Run(0.45f);
        Assert.Equal(2.2f, number.transform.position.y, 1);
        Assert.Equal(0.5f, number.color.a, 1);
        Engine.Run(0.5f);
        Assert.Null(FindNear<TextMesh>(number.transform.position));
    }

    [Fact]
    public void ObstacleManager_creates_counts_and_resets_its_obstacles()
    {
        Open(GameManager.GameMode.STAGE);
        // The copy must take exactly the given position, rotation, scale, _extPos and _extraValue,
        // while the prefab's _extPos stays at zero. So the manager sets up the copy and leaves the
        // prefab as it was.
        GameObject made = scene.obstacleManager.createObstacle(Obstacle.ObstacleType.CAN, new Vector3(2, 1, 6),
            new Vector3(0, 90, 0), new Vector3(2, 2, 2), new Vector3(3, 1, 6), 1.5f, 0, 0);
        Can can = made.GetComponent<Can>();
        Assert.Equal(new Vector3(2, 1, 6), made.transform.position);
        Assert.Equal(90f, made.transform.eulerAngles.y);
        Assert.Equal(new Vector3(2, 2, 2), made.transform.localScale);
        Assert.Equal(new Vector3(3, 1, 6), can._extPos.transform.position);
        Assert.Equal(1.5f, can._extraValue);
        GameObject prefab = Get<GameObject[]>(scene.obstacleManager, "_obstacleList")[0];
        Assert.Equal(Vector3.zero, prefab.GetComponent<Can>()._extPos.transform.position);
        // The expected four are the scene's own obstacles plus the one just made.
        Assert.Equal(4, scene.obstacleManager._obstacles.Count);
        Engine.Frame();

        // With both counted cans off, only the made can keeps isLeftObstacle true; cans[2] does
        // not count.
        scene.cans[0].gameObject.SetActive(false);
        scene.cans[1].gameObject.SetActive(false);
        Assert.True(scene.obstacleManager.isLeftObstacle());
        made.SetActive(false);
        Assert.False(scene.obstacleManager.isLeftObstacle());

        // reset switches the obstacles back on and returns the made can to its creation position.
        scene.obstacleManager.reset();
        Assert.True(made.activeSelf && scene.cans[0].gameObject.activeSelf);
        Assert.Equal(new Vector3(2, 1, 6), made.transform.position);
    }

    [Fact]
    public void The_round_counts_its_balls_readies_the_next_and_is_lost_when_they_run_out()
    {
        Open(GameManager.GameMode.STAGE);
        // After a throw no ball is ready until the thrown one leaves, and the next one is then
        // placed at Scene.ThrowPoint.
        Ball first = Throw();
        Assert.Equal(1, scene.ballManager.throwBallCount);
        Assert.Null(ReadyBall());
        Leave(first);
        Assert.False(first.gameObject.activeSelf);
        Assert.Equal(Scene.ThrowPoint, ReadyBall().transform.position);

        // The third throw uses up the balls. A can leaving keeps the round going, and only the
        // last ball leaving loses it.
        Leave(Throw());
        Ball last = Throw();
        Leave(scene.cans[0]);
        Assert.True(game.isIngame);
        Leave(last);
        Assert.False(game.isIngame);
        Assert.True(game.isGameOver);
    }

    [Fact]
    public void Items_fireball_burns_the_next_ball_without_wind_and_freeze_fades_over_five_seconds()
    {
        Open(GameManager.GameMode.STAGE);
        // With wind 5, the fireball ball sits on the Fireball layer, shows its effect and keeps x
        // velocity 0. The next, ordinary ball picks up positive x velocity.
        game.wind = 5;
        scene.ingame.itemFireball();
        Ball ball = Throw();
        Engine.Run(0.5f);
        Assert.Equal(LayerMask.NameToLayer("Fireball"), ball.gameObject.layer);
        // _fireballEffects is indexed like scene.balls, so the checked effect belongs to this
        // ball.
        Assert.True(Get<GameObject[]>(scene.ballManager, "_fireballEffects")[System.Array.IndexOf(scene.balls, ball)].activeSelf);
        Assert.Equal(0f, ball.GetComponent<Rigidbody>().velocity.x);
        Leave(ball);
        // Leaving clears isFireball, so the item lasts for one ball only.
        Assert.False(game.isFireball);
        ball = Throw();
        Engine.Run(0.5f);
        Assert.True(ball.GetComponent<Rigidbody>().velocity.x > 0);

        // At 2.5 s of the five-second freeze the overlay is on at alpha about 0.5. By 5.1 s the
        // freeze has ended and the overlay is off.
        scene.ingame.itemFreeze();
        Engine.Run(2.5f);
        Image overlay = Get<Image>(scene.ingame, "_imgFreeze");
        Assert.True(overlay.enabled);
        Assert.Equal(0.5f, overlay.color.a, 1);
        Engine.Run(2.6f);
        Assert.False(game.isFreeze);
        Assert.False(overlay.enabled);
    }

    [Fact]
    public void The_ingame_hud_opens_for_the_mode_and_level_and_changes_stage()
    {
        // Level 2 is listed as hard, so after nextStage the label reads "Level : 2 Hard", while
        // level 1 reads "Level : 1 " with a trailing space.
        Engine.Set(game.mapTool, "_hardLevels", new[] { 2 });
        // A fireball left set from before play must be cleared when the round starts.
        game.isFireball = true;
        scene.Play(GameManager.GameMode.STAGE);
        Assert.False(game.isFireball);
        Assert.True(Adapter.Instance.isBanner);
        Assert.Equal(1, scene.gameManager.gamePlayCount);
        Assert.Equal("Level : 1 ", Get<Text>(scene.ingame, "_txtLevel").text);
        Assert.True(Get<UIMode>(scene.ingame, "_stageUI").gameObject.activeSelf);
        Assert.False(scene.challenge.gameObject.activeSelf);
        Assert.Equal("MissionPopup", scene.OpenPopups());

        scene.Popup<MissionPopup>().close();
        scene.ingame.nextStage();
        Assert.Equal("Level : 2 Hard", Get<Text>(scene.ingame, "_txtLevel").text);
        Assert.Equal("MissionPopup", scene.OpenPopups());
        Assert.Equal(2, scene.gameManager.gamePlayCount);
        // The mission popup opens on the first play and on nextStage. A repeated Play after
        // closing popups and hiding the screen opens none.
        scene.uiManager.closePopups();
        scene.ingame.gameObject.SetActive(false);
        scene.Play(GameManager.GameMode.STAGE);
        Assert.Equal("none", scene.OpenPopups());
        Assert.Equal(new[] { "_soundButton", "_soundGameStart" }, Sounds());

        game.score = 2;
        scene.ingame.reset();
        Assert.Equal(0, game.score);
    }

    [Fact]
    public void The_challenge_hud_shows_score_best_balls_and_wind()
    {
        scene.playerInfo.challengeBestScore = 5;
        game.wind = -2.5f;
        Open(GameManager.GameMode.CHALLENGE);
        Image wind = Get<Image>(scene.challenge, "_windBg");
        Assert.True(wind.gameObject.activeSelf);
        Assert.Same(Get<Sprite>(scene.challenge, "_sprWindLeft"), wind.sprite);
        Assert.Equal("2.5m/s", Get<Text>(scene.challenge, "_txtWind").text);

        game.score = 6;
        Throw();
        game.isFreeze = true;
        Engine.Frame();
        Assert.Equal("6", Get<Text>(scene.challenge, "_txtScore").text);
        Assert.Equal("6", Get<Text>(scene.challenge, "_txtBestScore").text);
        Assert.Equal("2", Get<Text>(scene.challenge, "_txtBall").text);
        Assert.Equal(0.5f, wind.color.a);
        Assert.True(Get<Image>(scene.challenge, "_windStop").enabled);
    }

    [Fact]
    public void The_pause_popup_stops_time_toggles_sound_and_asks_before_retry_or_main()
    {
        // Pausing stops time and turns isBanner off and isMiddle on. Both retry and gotoMain ask
        // first through a ChoicePopup opened over the pause popup.
        Open(GameManager.GameMode.STAGE);
        UIPausePopup pause = scene.Popup<UIPausePopup>();
        scene.ingame.pause();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Adapter.Instance.isMiddle && !Adapter.Instance.isBanner);

        pause.retry();
        Assert.Equal("PausePopup, ChoicePopup", scene.OpenPopups());
        scene.Popup<ChoicePopup>().no();
        Assert.Equal("PausePopup", scene.OpenPopups());
        // A score of 4 shows that answering yes resets the round, and time runs again at scale 1.
        game.score = 4;
        pause.retry();
        scene.Popup<ChoicePopup>().yes();
        Assert.Equal(0, game.score);
        Assert.Equal(1f, Time.timeScale);

        scene.ingame.pause();
        pause.setEffect();
        // The count is taken after setEffect, and continueGame must add no sound to it.
        int heard = Sounds().Count;
        pause.continueGame();
        Assert.Equal(heard, Sounds().Count);
        Assert.True(Adapter.Instance.isBanner && !Adapter.Instance.isMiddle);
        Assert.Equal(1f, Time.timeScale);

        scene.ingame.pause();
        pause.gotoMain();
        scene.Popup<ChoicePopup>().yes();
        Assert.False(scene.ingame.gameObject.activeSelf);
        Assert.False(game.isIngame);
    }

    [Fact]
    public void The_shop_shows_prices_and_sells_gold_for_diamonds_but_no_diamonds()
    {
        // 600 diamonds buy the first gold pack: gold goes from 0 to 5000 and diamonds from 600 to
        // 100, so the pack costs 500. Opening the shop stops time and turns isBanner off, and
        // close restores both.
        scene.playerInfo.diamond = 600;
        scene.uiManager.showPopup("ShopPopup", 4, true);
        UIShopPopup shop = scene.Popup<UIShopPopup>();
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Adapter.Instance.isBanner);
        Assert.Equal("$4.99", Get<Text[]>(shop, "_txtDiaPrices")[1].text);
        Assert.True(shop._tabGold.activeSelf && !shop._tabDiamond.activeSelf);

        shop.buyGold(0);
        Assert.Equal(5000, scene.playerInfo.gold);
        Assert.Equal(100, scene.playerInfo.diamond);
        // Buying diamonds with index 0 must leave the balance at 100.
        shop.buyDiamond(0);
        Assert.Equal(100, scene.playerInfo.diamond);

        shop.close();
        Assert.True(Adapter.Instance.isBanner);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void The_reward_popup_shows_and_grants_its_diamonds()
    {
        // The popup is made inactive so reward is set before SetActive(true). Switching it on then
        // shows the 50 and grants it.
        UIRewardPopup popup = Scene.Make<UIRewardPopup>("RewardPopup", scene.uiManager.transform, false);
        popup.reward = 50;
        popup.gameObject.SetActive(true);
        Assert.Equal("50", Get<Text>(popup, "_txtReward").text);
        Assert.Equal(50, scene.playerInfo.diamond);
    }

    [Fact]
    public void The_turn_alert_shows_whose_turn_with_time_stopped_for_one_real_second()
    {
        // The alert opens with time scale 0 yet still closes between 0.9 and 1.1 s of Engine.Run.
        // So its timer runs on time that a zero scale does not stop.
        scene.Play(GameManager.GameMode.MULTI);
        UITurnAlert alert = scene.Popup<UITurnAlert>();
        Assert.True(alert.gameObject.activeSelf);
        Assert.True(Get<GameObject>(alert, "_imgMyTurn").activeSelf);
        Assert.False(Get<GameObject>(alert, "_imgPlayer1Turn").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Engine.Run(0.9f);
        Assert.True(alert.gameObject.activeSelf);
        Engine.Run(0.2f);
        Assert.False(alert.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void The_tutorial_shows_two_throws_at_level_six_and_then_closes()
    {
        // At level 6 the tutorial makes one demo throw by 5 s and a second by 9 s, scaling its
        // image in between, and then closes itself. At level 3, showPopup leaves it closed.
        scene.playerInfo.level = 6;
        scene.uiManager.showPopup("TutorialPopup", 0, true);
        UITutorialPopup tutorial = scene.Popup<UITutorialPopup>();
        Assert.True(Get<GameObject>(tutorial, "_bg").activeSelf);
        Engine.Run(5f);
        Assert.Equal(1, scene.ballManager.throwBallCount);
        Assert.NotEqual(Vector3.one, Get<Image>(tutorial, "_imgTutorial").rectTransform.localScale);
        Engine.Run(4f);
        Assert.Equal(2, scene.ballManager.throwBallCount);
        Assert.False(tutorial.gameObject.activeSelf);

        scene.playerInfo.level = 3;
        scene.uiManager.showPopup("TutorialPopup", 0, true);
        Assert.False(tutorial.gameObject.activeSelf);
    }
}
