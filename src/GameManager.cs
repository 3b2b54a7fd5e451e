/*
 * Runs a match. At start it collects the spot children of three pose parents. It then moves and
 * resizes the two goals and spawns stoppers. In single play each goal scored raises difficulty,
 * moves the opposite goal and places a random cluster of stoppers in front of it. In the
 * two-player modes GameStart seeds Unity's shared random generator and builds goal curves and a
 * stopper list from that seed. Update then drives both goals along those curves by the time since
 * the start. ResetGame and ContinueGame cancel pending spawns before clearing stoppers, and all
 * removal finds stoppers by the Stopper tag they get when spawned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GameManager : MonoBehaviour
{
    public  UILabel messageLabel;

    public TextMesh score;

    public GoalScript goalLeft;
    public GoalScript goalRight;

    public GameObject stopper;

    public Transform leftPos;
    public Transform rightPos;
    public Transform centerPos;

    public Renderer groundRenderer;

    public Material stopperMat;

    public Texture2D[] stoppers;
    public Texture2D[] grounds;

    /// <summary>
    /// Grows with play: in the two-player modes Update sets it to elapsed minutes, while single
    /// play adds 0.02 per goal capped at 1; CreateStopper and GoalScript.ChangePos read it.
    /// </summary>
    [HideInInspector]
    public float difficulty;

    private bool gameStarted;

    /// <summary>
    /// Child transforms of leftPos, rightPos and centerPos, filled once in Start; stopper spots are
    /// picked from these by index.
    /// </summary>
    private Transform[] leftPoses;
    private Transform[] rightPoses;
    private Transform[] centerPoses;

    /// <summary>
    /// Indexes both the grounds and the stoppers textures, so stoppers needs at least as many
    /// entries as grounds.
    /// </summary>
    private int currentGround;

    private TextMesh scoreLabel;


    //duello parametreleri
    public AnimationCurve goalLeftPosCurve;
    /// <summary>
    /// GenerateGameValues rebuilds the size and position curves from a seed, keyed by seconds since
    /// gameStartTime.
    /// </summary>
    public AnimationCurve goalLeftSizeCurve;
    public AnimationCurve goalRightPosCurve;
    public AnimationCurve goalRightSizeCurve;
    public StopperData[] stopperDatas;
    /// <summary>
    /// Time.time when GameStart ran; every curve lookup and the difficulty in Update use the time
    /// elapsed since then.
    /// </summary>
    public float gameStartTime;

    private static GameManager _ins;
    /// <summary>
    /// Finds the scene's GameManager on first access and caches it; FindObjectOfType gives null if
    /// there is none.
    /// </summary>
    public static GameManager ins
    {
        get
        {
            if (_ins == null)
            {
                _ins = FindObjectOfType<GameManager>();
            }
            return _ins;
        }
    }

    /// <summary>
    /// Must run before any stopper placement, since GenerateGameValues and CreateStopper index the
    /// pose arrays built here.
    /// </summary>
    void Start()
    {
        scoreLabel = MenuManager.ins.scoreLabel;

        leftPoses = new Transform[leftPos.childCount];
        for (int i = 0; i < leftPos.childCount; i++)
        {
            leftPoses[i] = leftPos.GetChild(i);
        }

        rightPoses = new Transform[rightPos.childCount];
        for (int i = 0; i < rightPos.childCount; i++)
        {
            rightPoses[i] = rightPos.GetChild(i);
        }

        centerPoses = new Transform[centerPos.childCount];
        for (int i = 0; i < centerPos.childCount; i++)
        {
            centerPoses[i] = centerPos.GetChild(i);
        }

        ResetGame();
    }

    /// <summary>
    /// Only the two-player modes animate goals here, and only between GameStart and the next
    /// ResetGame.
    /// </summary>
    void Update()
    {
        if (MainManager.gameMode != GameModes.Single)
        {
            if (gameStarted)
            {
                if (MainManager.gameMode == GameModes.Multi)
                {
                    // Skips the update while the opponent's seed list has no entry for the current
                    // round, so the index below stays in range.
                    if (MultiPlayer.ins.currentGame.gameSeed.Length >= MenuManager.ins.currentRound)
                    {
                        // A non-negative seed means the field is seen from the other side: each
                        // goal follows the other goal's curves with the position negated, matching
                        // the 180-degree turn of centerPos in GenerateStoppers.
                        if (MultiPlayer.ins.currentGame.gameSeed[MenuManager.ins.currentRound - 1] >= 0)
                        {
							goalRight.SetPos(-goalLeftPosCurve.Evaluate(Time.time - gameStartTime), goalLeftSizeCurve.Evaluate(Time.time - gameStartTime), false);
							goalLeft.SetPos(-goalRightPosCurve.Evaluate(Time.time - gameStartTime), goalRightSizeCurve.Evaluate(Time.time - gameStartTime), false);
                        }
                        else
                        {
						    goalLeft.SetPos(goalLeftPosCurve.Evaluate(Time.time - gameStartTime), goalLeftSizeCurve.Evaluate(Time.time - gameStartTime), false);
							goalRight.SetPos(goalRightPosCurve.Evaluate(Time.time - gameStartTime), goalRightSizeCurve.Evaluate(Time.time - gameStartTime), false);
                        }
                    }
                }
                else if (MainManager.gameMode == GameModes.Duello)
                {
				    goalLeft.SetPos(goalLeftPosCurve.Evaluate(Time.time - gameStartTime), goalLeftSizeCurve.Evaluate(Time.time - gameStartTime), false);
					goalRight.SetPos(goalRightPosCurve.Evaluate(Time.time - gameStartTime), goalRightSizeCurve.Evaluate(Time.time - gameStartTime), false);
                }

                // Elapsed seconds over 60, not clamped here; for example 30 s gives 0.5 and 90 s
                // gives 1.5.
                difficulty = (Time.time - gameStartTime) / 60;
            }
        }
    }

    /// <summary>
    /// Acts once per match in the two-player modes; gameStarted blocks repeat calls until ResetGame
    /// clears it.
    /// </summary>
    public void GameStart()
    {
        if (MainManager.gameMode != GameModes.Single)
        {
            if (!gameStarted)
            {
                gameStarted = true;
                MenuManager.ins.HideRound();

                if (MainManager.gameMode == GameModes.Duello)
                {
                    // Random.Range with ints excludes the upper bound, so the seed lies in
                    // 0..32767 and diff is 4 or 5.
                    int seed = UnityEngine.Random.Range(0, 32768);
                    int diff = UnityEngine.Random.Range(4, 6); //random
                    // The seed is handed on before GenerateGameValues reseeds Unity's generator
                    // with it.
                    MultiPlayer.ins.StartGame(seed);
                    GenerateGameValues(seed, diff);

                    OpponentController.ins.gameObject.layer = 0;
                }
                else if (MainManager.gameMode == GameModes.Multi)
                {
                    MultiPlayer.ins.StartGame(MultiPlayer.ins.currentGame.gameSeed[MenuManager.ins.currentRound - 1]);

                    GenerateGameValues(MultiPlayer.ins.currentGame.gameSeed[MenuManager.ins.currentRound - 1], MultiPlayer.ins.Rooms[MultiPlayer.ins.currentRoom].difficulty);

                    OpponentController.ins.gameObject.layer = 9;
                }

                // Set after the curves are built, so curve time zero lines up with the first
                // kicks.
                gameStartTime = Time.time;

                BallController.ins.FirstKick();
                OpponentController.ins.FirstKick();

                // Stoppers appear one second after kick-off; ResetGame and ContinueGame cancel
                // this pending call.
                Invoke("GenerateStoppers", 1f);
            }
        }
    }

    /// <summary>
    /// Fills the curves and the stopper list from the seed alone, so the same seed magnitude and
    /// diff always give the same values; the order of the Random calls below is part of that
    /// result, and reordering them changes what every seed produces.
    /// </summary>
    private void GenerateGameValues(int seed, int diff)
    {
		// Abs makes a seed and its negation produce the same curves; the sign is used only for
		// mirroring.
		UnityEngine.Random.seed = Mathf.Abs(seed);

		goalLeftSizeCurve = new AnimationCurve();
		goalRightSizeCurve = new AnimationCurve();
		
		float t = 500; //toplam süre
		// Adds 501 keys, one every 2 seconds from 0 to 1000. remaining falls from 1 to 0, so the
		// first key's size lies in 1.3..2.5 and the last in 0.8..1.5, narrowing the goals over
		// time.
		for (float i = 0; i <= t; i++)
		{
			float remaining = 1 - (i / t);

			goalLeftSizeCurve.AddKey(i * 2, UnityEngine.Random.Range(0.8f + (remaining / 2), 1.5f + remaining));
			goalRightSizeCurve.AddKey(i * 2, UnityEngine.Random.Range(0.8f + (remaining / 2), 1.5f + remaining));
		}



		goalLeftPosCurve = new AnimationCurve();
		goalRightPosCurve = new AnimationCurve();

		// Position keys run from 2 to 998 seconds.
		for (float i = 1; i < t; i++)
		{
			// The offset range shrinks with the size at the same time, keeping the goal inside
			// ±5.5; a size of 2 gives an offset drawn from -3.5..3.5.
			float max = 5.5f - goalLeftSizeCurve.Evaluate(i * 2);
			goalLeftPosCurve.AddKey(i * 2, UnityEngine.Random.Range(-max, max));

			max = 5.5f - goalRightSizeCurve.Evaluate(i * 2);
			goalRightPosCurve.AddKey(i * 2, UnityEngine.Random.Range(-max, max));
		}

		// At most 10 stoppers; stopper i uses the i-th child of centerPos, so centerPos needs at
		// least that many children.
		int sCount = Mathf.Clamp(diff,0,10);
		stopperDatas = new StopperData[sCount];
		for (int i = 0; i < sCount; i++)
		{
            bool direction = UnityEngine.Random.Range(0f, 1f) > 0.5f;
            float speed = UnityEngine.Random.Range(0.5f, 1.5f);

            // Each stopper starts at a random child of its own center pose, with a random
            // direction flag and a speed in 0.5..1.5.
            stopperDatas[i] = new StopperData(
                centerPoses[i].GetChild(UnityEngine.Random.Range(0, centerPoses[i].childCount)),
                direction,
                speed
               );
		}
    }

    /// <summary>
    /// For a Multi round with a non-negative seed it turns the center pose parent 180 degrees about
    /// y, matching the mirrored goals. It then respawns all seeded stoppers.
    /// </summary>
    private void GenerateStoppers()
    {
        if (MainManager.gameMode == GameModes.Duello)
        {
            centerPos.localEulerAngles = new Vector3(0, 0, 0);
        }
        else if (MultiPlayer.ins.currentGame.gameSeed[MenuManager.ins.currentRound - 1] >= 0)
        {
            centerPos.localEulerAngles = new Vector3(0, 180, 0);
        }
        else
        {
            centerPos.localEulerAngles = new Vector3(0, 0, 0);
        }

        ClearAllStoppers();
        StartCoroutine(CreateAllStoppers());
    }

    /// <summary>
    /// Player's touch: kicks the player's ball unless the game is ended or paused. In Multi the
    /// kick waits until BallController reports isStart, and in Duello the touch also gives the
    /// opponent its first kick.
    /// </summary>
    public void TouchArea()
    {
        if (!MainManager.gameEnded)
        {
            if (!MainManager.gamePaused)
            {
                if (MainManager.gameMode != GameModes.Multi)
                {
                    BallController.ins.Kick();
                }
                else
                {
                    if (BallController.ins.isStart)
                    {
                        BallController.ins.Kick();
                    }
                }

                if (MainManager.gameMode == GameModes.Duello)
                {
                    OpponentController.ins.FirstKick();
                }
            }
        }
    }

    /// <summary>
    /// Second touch area: in Duello it drives the opponent's ball and gives the player's ball its
    /// first kick; in Single and Multi it kicks the player's ball as TouchArea does.
    /// </summary>
    public void TouchArea2()
    {
        if (!MainManager.gameEnded)
        {
            if (!MainManager.gamePaused)
            {
                if (MainManager.gameMode == GameModes.Duello)
                {
                    BallController.ins.FirstKick();
                    OpponentController.ins.Kick();
                }
                else if (MainManager.gameMode == GameModes.Single)
                {
                    BallController.ins.Kick();
                }
                else if (MainManager.gameMode == GameModes.Multi)
                {
                    if (BallController.ins.isStart)
                    {
                        BallController.ins.Kick();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Plays a cheer and reschedules itself 3 to 8 seconds later, repeating until gameEnded is set.
    /// </summary>
    public void Cheer()
    {
        if (MainManager.gameEnded)
        {
            return;
        }

        SoundManager.ins.PlayFromPool(AudioType.CHEERS);
        Invoke("Cheer", UnityEngine.Random.Range(3f, 8f));
    }

    /// <summary>
    /// Returns to the pre-match state; stopping coroutines and the delayed GenerateStoppers keeps
    /// spawns already under way from adding stoppers after the clear.
    /// </summary>
    public void ResetGame()
    {
        gameStarted = false;
        difficulty = 0f;
        currentGround = 0;

        groundRenderer.material.SetTexture("_MainTex", grounds[currentGround]);
        stopperMat.SetTexture("_MainTex", stoppers[currentGround]);

        ClearAllStoppers();

        StopAllCoroutines();
        CancelInvoke("GenerateStoppers");

        goalLeft.ResetPos();
        goalRight.ResetPos();
    }

    /// <summary>
    /// Clears the field for the next attempt without resetting score, difficulty or ground, then
    /// readies the ball.
    /// </summary>
    public void ContinueGame()
    {
        StopAllCoroutines();
        CancelInvoke("GenerateStoppers");

        ClearAllStoppers();
        BallController.ins.ReadyToGame();
    }

    /// <summary>
    /// Only player 1's goals add to the score. The shared score then drives single-play difficulty,
    /// goal movement and stopper spawning, and each tenth point by player 1 changes the ground.
    /// </summary>
    public void Goal(bool leftGoal, int playerId)
    {
        if (playerId == 1)
        {
            Security.score++;
        }

        int score = Security.score;

        if (MainManager.gameMode == GameModes.Single)
        {
            difficulty += 0.02f;
            if (difficulty > 1f) difficulty = 1f;

            // The goal opposite the scored one moves; from a score of 10 it glides at constant
            // speed instead of easing.
            if (leftGoal)
            {
                goalRight.ChangePos(score >= 10);
            }
            else
            {
                goalLeft.ChangePos(score >= 10);
            }

            ClearAllStoppers();
            // No stoppers at a score of zero; the new cluster is placed in front of the goal that
            // just moved.
            if (score > 0)
            {
                StartCoroutine(CreateStopper(leftGoal));
            }

            this.score.text = score.ToString();
        }

        // For example scores 10, 20 and 30 each advance the ground once.
        if (playerId == 1 && score % 10 == 0 && score > 0)
        {
            ChangeGround();
        }

        SoundManager.ins.PlayFromPool(AudioType.GOAL);
        SoundManager.ins.PlayFromPool(AudioType.FILE);
    }

    /// <summary>
    /// Spawns a random number of stoppers at distinct spots in front of one goal, with short random
    /// pauses between them.
    /// </summary>
    private IEnumerator CreateStopper(bool left)
    {
        // max steps up with difficulty: 2 below 0.06, then 3, 4 from 0.12, 5 from 0.3, 6 from 0.6
        // and 7 at 1.
        int max = 2;
        if (difficulty >= 0.06f)
        {
            max = 3;
        }
        if (difficulty >= 0.12f)
        {
            max = 4;
        }
        if (difficulty >= 0.3f)
        {
            max = 5;
        }
        if (difficulty >= 0.6f)
        {
            max = 6;
        }
        if (difficulty >= 1f)
        {
            max = 7;
        }
        

        // Int Random.Range excludes max, so count lies in min..max-1; for max 2, min is 2-1 = 1
        // and count is 1; for max 7, min is 7-2 = 5 and count is 5 or 6.
        int min = max - Mathf.RoundToInt(max / 3f);
        if (min < 1) min = 1;

        int count = UnityEngine.Random.Range(min, max);
        int[] posList = new int[count];

        // Filled with -1 so CheckPos does not treat unused slots as spot 0.
        for (int i = 0; i < posList.Length; i++)
        {
            posList[i] = -1;
        }

        // The pose parent moves to the target goal's position and turns toward the other goal, so
        // its children give spots in front of that goal.
        if (left)
        {
			rightPos.localPosition = goalRight.position;
			rightPos.LookAt(goalLeft.transform);
        }
        else
        {
			leftPos.localPosition = goalLeft.position;
			leftPos.LookAt(goalRight.transform);
        }

        for (int i = 0; i < count; i++)
        {
            GameObject newStopper = Instantiate(stopper) as GameObject;
            newStopper.tag = "Stopper";

            int newPosId;
            if (left)
            {
                newPosId = UnityEngine.Random.Range(0, rightPoses.Length);
                // Redraws until the spot is unused and lies within x ≥ -5.5 and -5 ≤ y ≤ 5 in
                // world space, so rightPoses needs at least count such spots for this loop to
                // finish.
                while (
                    CheckPos(newPosId, posList) ||
                    (rightPoses[newPosId].position.x < -5.5f || rightPoses[newPosId].position.y > 5f || rightPoses[newPosId].position.y < -5f)
                )
                {
                    newPosId = UnityEngine.Random.Range(0, rightPoses.Length);
                }
                newStopper.GetComponent<StopperScript>().data = new StopperData(rightPoses[newPosId], false, 0);

            }
            else
            {
                newPosId = UnityEngine.Random.Range(0, leftPoses.Length);
                // Mirror of the check above: the left side rejects spots with x above 5.5.
                while (
                    CheckPos(newPosId, posList) ||
                    (leftPoses[newPosId].position.x > 5.5f || leftPoses[newPosId].position.y > 5f || leftPoses[newPosId].position.y < -5f)
                )
                {
                    newPosId = UnityEngine.Random.Range(0, leftPoses.Length);
                }
                newStopper.GetComponent<StopperScript>().data = new StopperData(leftPoses[newPosId], false, 0);
            }

            posList[i] = newPosId;

            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.2f));
        }
    }

    /// <summary>
    /// Spawns every seeded stopper in array order, 0.1 s apart.
    /// </summary>
    private IEnumerator CreateAllStoppers()
    {
        for (int i = 0; i < stopperDatas.Length; i++)
        {
            GameObject newStopper = Instantiate(stopper) as GameObject;
            newStopper.tag = "Stopper";
            newStopper.GetComponent<StopperScript>().data = stopperDatas[i];
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Linear search; true when pos already appears in list.
    /// </summary>
    private bool CheckPos(int pos, int[] list)
    {
        for (int i = 0; i < list.Length; i++)
        {
            if (pos == list[i])
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Advances to the next ground, wrapping to the first after the last, and swaps the ground and
    /// stopper textures together.
    /// </summary>
    private void ChangeGround()
    {
        currentGround++;
        if (currentGround >= grounds.Length)
        {
            currentGround = 0;
        }

        groundRenderer.material.SetTexture("_MainTex", grounds[currentGround]);
        stopperMat.SetTexture("_MainTex", stoppers[currentGround]);
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the objects found here still exist until
    /// then.
    /// </summary>
    private void ClearAllStoppers()
    {
        GameObject[] list = GameObject.FindGameObjectsWithTag("Stopper");
        foreach (GameObject st in list)
        {
            Destroy(st);
        }
    }
}
