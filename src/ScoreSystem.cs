/*
 * Tracks a running score, a best score and a level progress bar, and shows them on paired text and
 * shadow labels. On each physics step, FixedUpdate grows a float score from the shared obstacle
 * speed, scaled by the current level. It raises the best score and sends achievement keys when the
 * best is passed. It also slides the progress bar toward the level's target distance, which it
 * reads from coords. refreshPos moves to the next level, flips the bar's base position and resets
 * the distance, while decPosition pulls progress back. The best score goes to PlayerPrefs once it
 * has climbed more than 50 past the last save, and again in endedMoving.
 */
using UnityEngine;
using TMPro;

public class ScoreSystem : MonoBehaviour
{
    /// <summary>
    /// Best score seen so far. Start loads it from PlayerPrefs and FixedUpdate raises it as soon as
    /// score passes it, so it can run ahead of the stored value.
    /// </summary>
    private int highscore;
    private int score;
    /// <summary>
    /// Fractional accumulator behind score; score is its truncation, so small gains on each step
    /// are not lost to integer rounding.
    /// </summary>
    private float scoreFloat;
    private float multiplier;
    public TextMeshProUGUI scoreText;
    public TextMeshProUGUI highScoreText;
    public TextMeshProUGUI scoreShadow;
    public TextMeshProUGUI highScoreShadow;
    public TextMeshProUGUI leftLevel;
    public TextMeshProUGUI rightLevel;
    public RectTransform progress;
    public RectTransform progressShadow;
    /// <summary>
    /// Shared object whose speedOfObstacles drives both score growth and bar progress.
    /// </summary>
    public Variables variables;
    /// <summary>
    /// Working copy of the progress bar's anchored position. Only x is rewritten; y and z keep the
    /// values read in Start, and both bars receive the same copy.
    /// </summary>
    private Vector3 pos;
    private float currentTime;
    private int currentLevel;
    /// <summary>
    /// Distance covered in the current level, summed from speedOfObstacles * deltaTime. It is reset
    /// to 0 when a level starts and lowered by decPosition.
    /// </summary>
    private float currentPosition;
    /// <summary>
    /// Target distance for each level, read at index currentLevel - 1. When currentPosition reaches
    /// this value, the bar has moved its full 212 units.
    /// </summary>
    private float[] coords = {118.50f, 133.69f, 112.69f, 103.19f, 134.19f, 136.69f,156.69f, 103.19f, 106.69f, 120.6901f, 152.1901f, 117.6901f, 165.6901f, 163.1901f, 136.1901f, 128.6902f, 84.68994f, 154.1899f, 107.6899f, 117.6899f, 147.6899f, 121.1899f, 109.6899f, 163.1899f, 132.6899f, 132.6899f, 99.68994f, 107.6899f, 145.6899f, 125.6899f, 180.6899f, 249.1899f, 209.6899f, 201.1899f, 191.1899f, 198.6899f, 184.6899f, 162.6899f, 230.6899f, 179.1899f, 172.6899f, 191.1899f, 155.1899f, 201.1899f, 202.6899f, 242.1899f, 166.1899f, 204.1899f, 227.1899f, 219.1899f, 239.6899f, 207.1899f, 164.6895f, 256.6895f, 198.1895f, 217.1895f, 185.6895f, 159.6895f, 181.6895f, 180.1895f, 236.6895f, 190.1895f, 160.6895f, 234.6895f, 176.1895f, 202.6895f, 237.1895f, 220.6895f, 159.6895f, 189.1895f, 198.6895f, 243.6895f, 191.1895f, 231.6895f, 214.6895f, 245.6895f, 182.6895f, 205.1895f, 194.6895f, 239.1895f, 229.6895f, 210.1895f, 167.1895f, 162.6895f, 182.1895f, 253.1895f, 240.1895f, 186.1895f, 191.6895f, 234.6895f, 232.6895f, 204.1885f, 161.1914f, 188.6914f, 203.6914f, 238.6914f, 213.1914f, 204.6914f, 176.6914f, 194.1914f, 168.50f, 177.69f, 202.19f, 222.19f, 214.69f, 184.1899f, 215.1901f, 228.1901f, 177.1901f, 164.1901f, 225.1902f, 202.6899f, 177.1899f, 211.6899f, 181.6899f, 214.1899f, 197.1899f, 177.6899f, 219.1899f, 297.6899f, 280.6899f, 271.6899f, 246.1899f, 342.1899f, 308.1899f, 229.6899f, 319.1899f, 323.1899f, 336.1899f, 301.6899f, 270.1899f, 257.6899f, 259.1899f, 273.1899f, 286.1899f, 253.1895f, 266.1895f, 283.6895f, 276.1895f, 292.6895f, 284.1895f, 270.6895f, 321.6895f, 254.6895f, 307.6895f, 349.1895f, 294.6895f, 288.6895f, 305.6895f, 281.1895f, 316.6895f, 279.1895f, 338.1895f, 270.6895f, 290.1895f, 317.1895f, 264.6895f, 313.1895f, 307.1895f, 287.6895f, 333.6895f, 274.6895f, 266.6895f, 318.1914f, 260.6914f, 293.6914f, 245.6914f, 277.6914f, 241.1914f, 323.6914f, 249.1914f, 299.1914f, 251.6914f, 261.6914f, 250.6914f, 321.1914f, 316.6914f, 288.6914f, 278.6914f, 446.1914f, 428.1914f, 343.1914f, 431.6914f, 445.6914f, 464.6914f, 469.6914f, 427.6914f, 358.6914f, 441.1914f, 348.1914f, 344.6914f, 364.6914f, 481.1914f, 413.1914f, 372.6914f, 418.6914f, 525.6914f, 437.6914f, 380.6914f, 378.1914f, 374f, 407.69f, 484.19f, 336.1901f, 394.1901f, 511.1901f, 518.6899f, 541.1899f, 499.6899f, 432.6899f, 457.6899f, 444.6899f, 464.1899f, 459.1899f, 436.6899f, 481.1899f, 465.6899f, 577.1899f, 413.1895f, 429.6895f, 433.6895f, 450.1895f, 427.1895f, 530.1895f, 357.1895f, 438.1895f, 524.6895f, 462.1895f, 404.1895f, 443.1895f, 349.1895f, 457.6895f, 556.6895f, 331.6895f, 404.6895f, 375.1895f, 393.1885f, 421.6914f, 493.6914f, 497.6914f, 454.6914f, 418.6914f, 449.6914f, 389.6914f, 386.6914f, 486.6914f, 463.6914f, 352.6914f, 366.6914f, 428.1914f, 375.6914f, 557.1914f, 506.1914f, 315.6914f, 432.6914f, 443.1914f, 474.1914f, 366.1914f, 390.1914f, 525.1914f, 546.6914f, 465.6914f, 468.6914f, 384.6914f, 400.1914f, 401.1914f, 465.1914f, 384.1914f, 478.6914f, 372.1914f, 365.6914f, 435.6914f, 564.1914f, 453.6914f, 412.6914f, 454.6914f, 388.6914f, 472.6914f, 400.1914f, 498.6914f, 462.1914f, 459.6914f, 438.1914f, 472.6914f, 562.6914f, 426.6914f, 380.6914f, 454.1914f, 452.6914f, 391.1914f, 466.6914f, 341.6914f, 371.6914f, 398.6914f, 440.1914f, 352.6914f, 334.1914f, 360.6914f, 446.6914f, 503.6914f, 560.50f, 504.1899f, 310.6901f, 512.1901f, 352.1902f, 351.1899f, 488.1899f, 475.6899f, 362.6899f, 430.1899f, 397.6899f, 430.6899f, 455.1899f, 456.6899f, 311.6899f, 378.6899f, 462.1899f, 537.1899f, 408.1899f, 400.1899f, 344.1895f, 411.6895f, 475.1895f, 420.6895f, 492.1895f, 408.6895f, 389.1895f, 459.1895f, 459.6895f, 380.1895f, 371.6895f, 470.6895f, 540.1895f, 483.6895f, 369.1895f, 432.6895f, 433.1895f, 484.6895f, 363.6914f, 499.1914f, 367.1914f, 454.1914f, 334.1914f, 335.1914f, 443.6914f, 517.6914f, 349.6914f, 417.6914f, 346.6914f, 435.6914f, 429.1914f, 406.6914f, 439.1914f, 481.6914f, 476.1914f, 407.6914f, 433.1914f, 420.6914f, 415.6914f, 452.1914f, 486.6914f, 505.1914f, 397.6914f, 496.6914f, 470.1914f, 534.1914f, 373.1914f, 431.6914f, 325.6914f, 433.6914f, 516.1914f, 429.6914f, 407.1914f, 389.6914f, 499.6914f, 444.1914f, 356.1914f, 402.6914f, 573.1914f, 507.1914f, 433.1914f, 577.1914f, 497.1914f, 513.1914f, 486.1914f, 378.6914f, 366.6914f, 377.1914f, 524.1914f, 334.1914f, 428.6914f, 390.1914f, 416.1914f, 398.1914f, 391.6914f, 449.6914f, 375.6914f, 497.6914f, 400.1914f, 521.6914f, 396f, 362.69f, 418.69f, 420.1901f, 393.6901f, 433.1901f, 536.6899f, 401.6899f, 402.1899f, 373.6899f, 458.1899f, 428.6899f, 508.1899f, 450.6899f, 490.1899f, 409.1899f, 411.1899f, 365.1899f, 365.6899f, 532.1899f, 463.1895f, 371.6895f, 536.6895f, 490.6895f, 394.6895f, 400.1895f, 431.6895f, 484.1895f, 544.6895f, 443.6895f, 365.6895f, 370.1895f, 414.1895f, 339.1895f, 436.6895f, 463.6895f, 359.6895f, 419.6895f, 521.6895f, 442.1914f, 514.6914f, 372.6914f, 474.6914f, 348.6914f, 449.6914f, 394.1914f, 373.1914f, 500.1914f, 322.6914f, 485.6914f, 379.6914f, 439.6914f, 405.1914f, 436.1914f, 457.6914f, 439.6914f, 505.6914f, 542.6914f, 402.1914f, 527.6914f, 474.6914f, 502.6914f, 545.1914f, 354.1914f, 305.1914f, 441.6914f, 443.6914f, 354.6914f, 393.1914f, 471.1914f, 432.6914f, 422.1914f, 538.6914f, 472.6914f, 362.6914f, 556.6895f, 435.1914f, 541.1914f, 383.6914f, 519.6914f, 428.1914f, 387.1914f, 398.6914f, 535.6914f, 393.6914f, 571.1914f, 451.6914f, 452.1914f, 433.1914f, 430.6914f, 398.1914f, 454.1914f, 342.1914f, 382.6914f, 399.1914f, 363.6914f, 494.6914f, 433.6914f, 448.6914f, 366.1914f, 371.50f, 556.19f, 373.19f, 502.6901f, 528.1902f, 429.1899f, 472.6899f, 435.1899f, 339.1899f, 387.1899f, 450.1899f, 383.6899f, 542.1899f, 407.1899f, 428.1899f, 507.1899f, 435.1899f, 466.1899f, 422.6904f, 519.6895f, 398.1895f, 469.6895f, 411.6895f, 410.1895f, 579.1895f, 482.1895f, 464.6895f, 523.1895f, 517.6895f, 352.1895f, 420.6895f, 380.6895f, 340.6895f, 489.1895f, 368.1895f, 426.1895f, 451.6895f, 445.6914f, 430.6914f, 380.1914f, 406.6914f, 354.6914f, 446.1914f, 429.1914f, 393.6914f, 362.6914f, 363.1914f, 393.6914f, 416.6914f, 496.6914f, 402.6914f, 419.1914f, 503.1914f, 487.6914f, 367.1914f, 367.1914f, 359.6914f, 405.1914f, 501.6914f, 328.1914f, 470.1914f, 407.1914f, 411.1914f, 346.1914f, 509.1914f, 430.6914f, 358.6914f, 469.6914f, 487.6914f, 477.1914f, 419.6914f, 546.1914f, 446.6914f, 401.6914f, 510.1914f, 321.6934f, 495.6914f, 373.1914f, 458.6914f, 468.6914f, 461.6914f, 483.1914f, 405.1914f, 551.6914f, 355.6914f, 432.6914f, 446.6914f, 453.6914f, 381.6914f, 505.6914f, 369.6914f, 367.6914f, 501.6914f, 451.6914f, 384.6914f, 496.1914f, 463.1914f, 344.6914f, 348.6914f, 486.6914f, 399.50f, 403.19f, 474.69f, 466.6901f, 391.1902f, 488.6899f, 524.1899f, 339.6899f, 440.1899f, 426.1899f, 522.6899f, 313.6899f, 324.6899f, 406.6899f, 360.6899f, 514.6899f, 483.6899f, 488.6899f, 436.6904f, 434.6895f, 341.1895f, 393.1895f, 372.6895f, 472.1895f, 359.1895f, 337.1895f, 402.1895f, 457.1895f, 450.1895f, 462.6895f, 435.1895f, 552.6895f, 493.6895f, 466.1895f, 531.6895f, 501.6895f, 413.1895f, 423.6895f, 323.6914f, 360.1914f, 438.6914f, 385.1914f, 349.6914f, 448.6914f, 460.1914f, 484.6914f, 499.1914f, 405.1914f, 455.1914f, 496.6914f, 464.6914f, 360.1914f, 502.6914f, 423.6914f, 396.1914f, 379.6914f, 456.6914f, 520.1914f, 422.1914f, 491.1914f, 341.6914f, 386.6914f, 418.1914f, 489.6914f, 466.6914f, 484.1914f, 428.1914f, 346.1914f, 499.6914f, 340.1914f, 347.1914f, 398.6914f, 379.1914f, 467.6914f, 489.1914f, 488.6914f, 543.6914f, 424.6914f, 538.1914f, 459.6914f, 445.1914f, 515.1914f, 485.6914f, 416.1914f, 351.6914f, 349.6914f, 437.6914f, 473.6914f, 349.1914f, 457.1914f, 396.1914f, 327.6914f, 353.1914f, 388.6914f, 463.1914f, 463.6914f, 438.1914f, 478.6914f, 359.6914f, 353.1914f };

    public void startedMoving()
    {
        multiplier = 10f;
    }

    /// <summary>
    /// Writes the best score to PlayerPrefs only if it beats the stored one, which covers gains
    /// under the 50-point step that FixedUpdate waits for. It then passes the best score to
    /// InfoClass.setRecord whether or not it was saved.
    /// </summary>
    public void endedMoving()
    {
        if (highscore > PlayerPrefs.GetInt("HighScore"))
        {
            PlayerPrefs.SetInt("HighScore", highscore);
        }
        InfoClass.setRecord(highscore, "LEADERBOARD_SCORE_ID");
    }

    public int getScore()
    {
        return score;
    }
    void Start()
    {
        // The level comes from InfoClass and must be at least 1, because coords is read at
        // currentLevel - 1 below.
        currentLevel = InfoClass.getMaxLevel();
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the frame rate is capped at 60; other platforms keep their default.
            Application.targetFrameRate = 60;
        }
        highscore = PlayerPrefs.GetInt("HighScore");
        // lastHighScore marks the last saved best, so FixedUpdate's 50-point save threshold starts
        // from the stored value.
        lastHighScore = highscore;
        // isRose set to true selects the -232 base for the bar's x in FixedUpdate; refreshPos
        // flips it on every level.
        isRose = true;
        score = 0;
        scoreFloat = 0f;
        multiplier = 0f;
        scoreText.SetText("" + score);
        scoreShadow.SetText("" + score);
        highScoreText.SetText("" + highscore);
        highScoreShadow.SetText("" + highscore);
        // Captures the bar's y and z once; FixedUpdate only replaces x.
        pos = progress.anchoredPosition;
        currentPosition = 0;
        // Example: at level 1 the target is coords[0] = 118.5.
        posToAim = coords[currentLevel - 1];
        leftLevel.SetText("" + currentLevel);
        rightLevel.SetText("" + (currentLevel + 1));
    }

    /// <summary>
    /// Divisor for the bar's progress in FixedUpdate, where currentPosition is divided by it.
    /// </summary>
    private float posToAim;
    private bool isRose;
    /// <summary>
    /// Best score at the last PlayerPrefs save, kept as a float and compared against the int
    /// highscore.
    /// </summary>
    private float lastHighScore;
    /// <summary>
    /// Starts the next level. It flips the bar's base between -232 and 0, raises and stores the
    /// level, resets the distance and target, updates both level labels and sends one achievement
    /// tier.
    /// </summary>
    public void refreshPos()
    {
        if (isRose)
        {
            // This x lasts only until the next FixedUpdate, which rebuilds x from isRose, now
            // false, giving base 0.
            pos.x = 0;
            isRose = false;
        }
        else
        {
            pos.x = -232;
            isRose = true;
        }
        currentLevel++;
        InfoClass.setMaxLevel(currentLevel);
        currentPosition = 0;
        // The index is read after the increment, so this is the new level's target; for example,
        // moving from level 1 to 2 reads coords[1] = 133.69.
        posToAim = coords[currentLevel - 1];
        InfoClass.setRecord(currentLevel, "LEADERBOARD_LEVELS_ID");
        leftLevel.SetText("" + currentLevel);
        rightLevel.SetText("" + (currentLevel + 1));
        // Tiers are checked from the highest down, so only one key is sent per call. Level 120
        // sends only the guru key, and levels below 5 send none.
        if(currentLevel >= 300)
        {
            InfoClass.setAchievement("ACHIEVEMENT_MASTER_ID");
        }
        else if(currentLevel >= 100)
        {
            InfoClass.setAchievement("ACHIEVEMENT_GURU_ID");
        }
        else if (currentLevel >= 30)
        {
            InfoClass.setAchievement("ACHIEVEMENT_BEGINNER_ID");
        }
        else if (currentLevel >= 5)
        {
            InfoClass.setAchievement("ACHIEVEMENT_NOVICE_ID");
        }
    }

    /// <summary>
    /// Pulls progress back by 10 distance units. With a target of 118.5, the bar moves about 17.9
    /// units (212 * 10 / 118.5) to the left on the next step, and currentPosition can go below 0,
    /// putting the bar left of its base.
    /// </summary>
    public void decPosition()
    {
        currentPosition -= 10f;
    }

    /// <summary>
    /// Runs once per physics step, where Time.deltaTime returns the fixed timestep.
    /// </summary>
    void FixedUpdate()
    {
        // The scoring rate is taken from the shared obstacle speed on every step.
        multiplier = variables.speedOfObstacles;

        // Gain per step is speed * dt * (0.5 + sqrt(level / 200)); 200f makes the division float.
        // At level 50 the factor is 0.5 + 0.5 = 1, so a speed of 10 with a 0.02 s step adds 0.2,
        // which is 10 points per second.
        scoreFloat += multiplier * Time.deltaTime * (0.5f + Mathf.Sqrt(currentLevel / 200f));
        // The cast truncates toward zero; for example, 12.97 shows as 12.
        score = (int) scoreFloat;
        if (score > highscore)
        {
            // Highest tier first, so one key per step: a score of 2300 sends only the STILL_RICH
            // key. These calls repeat on every step in which score passes the best.
            if(score >= 5000)
            {
                InfoClass.setAchievement("ACHIEVEMENT_DAMN_RICH_ID");
            }
            else if (score >= 2000)
            {
                InfoClass.setAchievement("ACHIEVEMENT_STILL_RICH_ID");
            }
            else if (score >= 500)
            {
                InfoClass.setAchievement("ACHIEVEMENT_RICH_ID");
            }
            else if (score >= 100)
            {
                InfoClass.setAchievement("ACHIEVEMENT_100_ID");
            }
            highscore = score;
            // Saves only once the best has climbed more than 50 past the last save: with
            // lastHighScore at 100, the first save comes at 151. This limits PlayerPrefs writes
            // and setRecord calls; endedMoving stores whatever is left.
            if (highscore > lastHighScore + 50)
            {
                PlayerPrefs.SetInt("HighScore", highscore);
                lastHighScore = highscore;
                InfoClass.setRecord(highscore, "LEADERBOARD_SCORE_ID");
            }
        }
        scoreText.SetText("" + score);
        scoreShadow.SetText("" + score);
        highScoreShadow.SetText("" + highscore);
        highScoreText.SetText("" + highscore);
        // Distance grows by the same speed that drives the score, without the level factor.
        currentPosition += variables.speedOfObstacles * Time.deltaTime;
        // x runs from the base (-232 or 0, chosen by isRose) toward base + 212 as currentPosition
        // nears posToAim. For example, at level 1 with 59.25 of 118.5 covered and isRose true, x =
        // -232 + 106 = -126. Past the target, x keeps growing beyond base + 212.
        pos.x = (isRose ? -232f : 0f) + 212f * currentPosition / posToAim;
        progress.anchoredPosition = pos;
        // The shadow bar gets the same position, so the two stay aligned.
        progressShadow.anchoredPosition = pos;
    }
}
