/*
 * Runs the endless wave loop and holds score, money and the game-over screen. A coroutine started
 * in Start spawns asteroid waves, may drop a money bonus between them and spawns a boss whenever
 * the wave count is a multiple of five. While a boss is alive the loop only waits, until BossDeath
 * switches it back to asteroids. Other scripts call AddScore, AddMoney and GameOver. GameOver
 * stops score and money changes, records the best score in PlayerPrefs and pauses the game a
 * second later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class Done_GameController : MonoBehaviour
{
    public GameObject[] hazards;
    public GameObject[] bosses;
    public GameObject bonusMoney;
    public Vector3 spawnValues;
    public int hazardCount;
    public float spawnWait = 0.75f;
    public float startWait = 1f;
    public float waveWait = 4f;
    public int waveCount;
    public int bossCount;
    public GameObject Parent;
    /// <summary>
    /// Becomes true once bossCount reaches the length of bosses and never resets; from then on
    /// bosses are picked at random.
    /// </summary>
    private bool random;
    public int money;

    public Text scoreText;
    public Text moneyText;
    public GameObject BackButton;

    public GameObject GameOverWidget;
    public Text ScoreText;
    public Text WaveText;
    public Text BossText;
    public Text BestScoreText;

    public bool BossMode; 
    public bool WithOutBolts;

    public enum WaveType
    {
        asteroids,
        enemies,
        boss
    }
    private GameObject boss;
    private GameObject hazard;
    /// <summary>
    /// While set to boss, each pass of the spawn loop only waits waveWait; BossDeath sets it back
    /// to asteroids.
    /// </summary>
    public WaveType currentType = WaveType.asteroids;

    public bool gameOver;
    private int score;

    void Start()
    {
        // Creates the BestScore key at 0 if it is absent.
        if (!PlayerPrefs.HasKey("BestScore"))
            PlayerPrefs.SetInt("BestScore", 0);

        gameOver = false;

        random = false;

        GameOverWidget.SetActive(false);

        money = 0;
        score = 0;
        bossCount = 0;
        waveCount = 0;

        UpdateScore();
        UpdateMoney();

        StartCoroutine(SpawnWaves());

        // The coroutine yields on startWait before reading waveCount, so its first pass already
        // sees 5 in BossMode.
        if (BossMode)
            waveCount = 5;
           
    }
    
    IEnumerator SpawnWaves ()
	{
		yield return new WaitForSeconds (startWait);
		// The gameOver check sits at the end of each pass, so a wave already in progress finishes
		// before the loop stops.
		while (true)
		{
            if(currentType == WaveType.boss)
            {
                yield return new WaitForSeconds(waveWait);
            }

            if (currentType == WaveType.asteroids)
            {
                if (!WithOutBolts)
                {
                    // Each difficulty step applies only on the pass where waveCount equals that
                    // value exactly, and its hazardCount and wait values carry over afterwards. In
                    // the no-bolts mode they never change.
                    if (waveCount == 5)
                    {
                        spawnWait = 0.65f;
                        waveWait = 3.5f;
                    }

                    if (waveCount == 15)
                    {
                        hazardCount = 15;
                        waveWait = 4.5f;
                    }

                    if (waveCount == 23)
                    {
                        hazardCount = 18;
                        waveWait = 4.3f;
                    }

                    if (waveCount == 27)
                    {
                        hazardCount = 20;
                        waveWait = 4f;
                    }
                }

                for (int i = 0; i < hazardCount; i++)
                {
                    // The integer Random.Range excludes its maximum, so the index runs from 0 to
                    // Length - 1.
                    hazard = hazards[UnityEngine.Random.Range(0, hazards.Length)];
                    Vector3 spawnPosition = new Vector3(UnityEngine.Random.Range(-spawnValues.x, spawnValues.x), spawnValues.y, spawnValues.z);
                    Quaternion spawnRotation = Quaternion.identity;

                    var go = Instantiate(hazard, spawnPosition, spawnRotation) as GameObject;
                    
                    go.transform.parent = Parent.transform;

                    yield return new WaitForSeconds(spawnWait);
                }

                // In BossMode the count stays at 5, so every pass ends with a boss.
                if (!BossMode)
                {
                    waveCount++;
                }

                // The wave gap is split in two halves around a coin flip, since Random.Range(0, 2)
                // gives 0 or 1, for a money bonus at the centre of the spawn line.
                yield return new WaitForSeconds(waveWait / 2);

                if (UnityEngine.Random.Range(0, 2) == 0 && !WithOutBolts && !BossMode)
                {
                    Vector3 spawnPosition = new Vector3(0, spawnValues.y, spawnValues.z);
                    Quaternion spawnRotation = Quaternion.identity;

                    Instantiate(bonusMoney, spawnPosition, spawnRotation);
                }
                
                yield return new WaitForSeconds(waveWait / 2);

                // Checked after the increment, so waves 5, 10, 15 and so on end with a boss.
                // Switching to boss makes the later passes wait until BossDeath.
                if (waveCount % 5 == 0 && !WithOutBolts)
                {
                    currentType = WaveType.boss;

                    // Bosses spawn in array order by bossCount. Once every boss has spawned, they
                    // are drawn from index 6 upward: with 9 bosses, indexes 6 to 8.
                    if (bossCount >= bosses.Length)
                        random = true;

                    if (!random)
                        boss = bosses[bossCount];
                    else if (random == true)
                    {
                        boss = bosses[UnityEngine.Random.Range(6, bosses.Length)];

                    }

                    Vector3 spawnPosition = new Vector3(0, spawnValues.y, spawnValues.z);
                    Quaternion spawnRotation = Quaternion.identity;
                    Instantiate(boss, spawnPosition, spawnRotation);
                }
            }
            

            if (gameOver)
			{
				break;
			}
            
		}
	}

    /// <summary>
    /// Boss2DestroyerFull calls this by Invoke with a one-second delay. It resumes asteroid waves
    /// and advances bossCount, which selects the next boss in order.
    /// </summary>
    public void BossDeath()
    {
        currentType = WaveType.asteroids;

        bossCount++;
    }
	
	public void AddScore (int newScoreValue)
	{
        if (!gameOver)
        {
            // Score is floored at zero: a score of 3 with AddScore(-5) becomes 0, not -2.
            if (score + newScoreValue > 0)
            {
                score += newScoreValue;
            }
            else
            {
                score = 0;
            }
            UpdateScore();
        }
    }
	
	void UpdateScore ()
	{
		scoreText.text = "Score: " + score;
	}

    public void AddMoney(int newMoneyValue)
    {
        if (!gameOver)
        {
            money += newMoneyValue;
            UpdateMoney();
        }
    }

    void UpdateMoney()
    {
        moneyText.text = "Money: " + money;
    }

    /// <summary>
    /// Setting gameOver stops AddScore and AddMoney and ends the spawn loop at its next check. The
    /// best score is saved before its label reads it back.
    /// </summary>
    public void GameOver ()
	{
        BackButton.SetActive(false);
        GameOverWidget.SetActive(true);
        gameOver = true;
        
        if(score> PlayerPrefs.GetInt("BestScore"))
        {
            PlayerPrefs.SetInt("BestScore", score);
        }
        
        ScoreText.text = "Current Score: " + score.ToString();
        BossText.text = "Bosses: " + bossCount.ToString();
        WaveText.text = "Waves: " + waveCount.ToString();
        BestScoreText.text = "Best Score: "+PlayerPrefs.GetInt("BestScore").ToString();
        // The PauseController on this same object is reached one second later through Invoke.
        Invoke("InvokePause", 1);
    }

    void InvokePause() {
        GetComponent<PauseController>().ClickPause();
    }
}
