/*
 * Drives the player ship. It moves by axis input or mouse drag, clamped to a boundary, fires
 * automatically from one to three spawn points depending on WeaponCount, and fires a limited super
 * shot on Space. Three countdowns share the Update loop: timerFire restores the weapon's own rate
 * after a fire-rate pickup, timerBonus ends the invulnerability pickup, and timer drives the
 * blinking grace period after damage. timerFire and timerBonus rest at 5 and run only once a
 * pickup drops them below it. Health shows as one enabled icon per hp, and hp reaching zero passes
 * control to the game controller's GameOver.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Limits for the ship's x and z position, applied every physics step.
/// </summary>
[System.Serializable]
public class Done_Boundary 
{
    public float xMin, xMax, zMin, zMax;
}

public class Done_PlayerController : MonoBehaviour
{
    public float speed;
    public float tilt;
    public Done_Boundary boundary;

    public Done_GameController gc;

    public GameObject playerExplosion;
    public GameObject[] bonusFX;
    public GameObject[] health;
    public GameObject SuperBolt;
    public int sbCount;
    /// <summary>
    /// While true, TakeDamage does nothing.
    /// </summary>
    public bool imm;
    private Color col;
    private Material mat;
    /// <summary>
    /// Its parity decides whether the next blink step hides or shows the ship.
    /// </summary>
    private int blinkCount; 
    /// <summary>
    /// Set by a hit the ship survives; while it is set, further hits are ignored and DamageBlink
    /// runs.
    /// </summary>
    private bool dmgTaken;
    public GameObject shot;
    /// <summary>
    /// Length of the post-hit grace period in seconds; it counts down only while dmgTaken is set.
    /// </summary>
    private float timer = 3f;
    /// <summary>
    /// 5 means idle. A fire-rate pickup sets 3, Update counts it down, and below 0 the weapon's own
    /// rate is reloaded.
    /// </summary>
    private float timerFire = 5f;
    /// <summary>
    /// Idle at 5 as well; the invulnerability pickup sets 3, and the end of that countdown restores
    /// the collider and opacity.
    /// </summary>
    private float timerBonus = 5f;
    /// <summary>
    /// The timer value at which the next blink step happens; it drops by 0.25 with each step.
    /// </summary>
    private float nextTimer = 2.5f;
    public Transform[] shotSpawn;
    public float fireRate;
    public float hp = 6f;
    private Vector3 targetPosition;
    public Text countbolt;
    public bool WithOutBolts;
    /// <summary>
    /// Expected to be 1 to 3: it indexes fireRates and selects which spawn points fire.
    /// </summary>
    public int WeaponCount = 1;

    /// <summary>
    /// Seconds between shots for weapon levels 1, 2 and 3.
    /// </summary>
    private float[] fireRates = { 0.3f, 0.35f, 0.4f };

    private float nextFire;

    void Start()
    {
        Reload();
        // The third child's material is kept so its alpha can be changed for blinking and
        // invulnerability.
        mat = transform.GetChild(2).GetComponent<MeshRenderer>().material;
        col = mat.GetColor("_Color");
    }

    public void Reload()
    {
        // WeaponCount 2 reads fireRates[1], so 0.35 seconds between shots.
        fireRate = fireRates[WeaponCount - 1];
    }

    void Update()
    {

        DamageBlink();
        
        // Counting only below 5 keeps the idle value from ticking down. A pickup sets 3; about 3
        // seconds later the value goes negative, the rate is reloaded, and the value rests at 5
        // again.
        if(timerFire < 5)
        {
            timerFire -= Time.deltaTime;
        }
        if (timerFire < 0)
        {
            Reload();
            timerFire = 5;
        }

        if (timerBonus < 5)
        {
            timerBonus -= Time.deltaTime;
        }
        // Ends invulnerability by turning the collider back on and restoring full opacity.
        if (timerBonus < 0)
        {
            GetComponent<Collider>().enabled = true;

            col = new Color(col.r, col.g, col.b, 1f);

            mat.SetColor("_Color", col);

            transform.GetChild(2).GetComponent<MeshRenderer>().material = mat;
            timerBonus = 5;
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            SuperShot();
        }

        // In the no-bolts mode the ship never fires automatically, though the super shot above
        // still works.
        if (!WithOutBolts)
        {
            // Each shot pushes nextFire on by fireRate, so a rate of 0.3 fires about every 0.3
            // seconds. Level 1 uses spawn point 0, level 2 points 1 and 2, and level 3 all three.
            if (Time.time > nextFire)
            {
                if (WeaponCount == 1)
                {
                    nextFire = Time.time + fireRate;
                    Instantiate(shot, shotSpawn[0].position, shotSpawn[0].rotation);
                    GetComponent<AudioSource>().Play();
                }
                if (WeaponCount == 2)
                {
                    nextFire = Time.time + fireRate;
                    Instantiate(shot, shotSpawn[1].position, shotSpawn[1].rotation);
                    Instantiate(shot, shotSpawn[2].position, shotSpawn[2].rotation);
                    GetComponent<AudioSource>().Play();
                }
                if (WeaponCount == 3)
                {
                    nextFire = Time.time + fireRate;
                    Instantiate(shot, shotSpawn[0].position, shotSpawn[0].rotation);
                    Instantiate(shot, shotSpawn[1].position, shotSpawn[1].rotation);
                    Instantiate(shot, shotSpawn[2].position, shotSpawn[2].rotation);
                    GetComponent<AudioSource>().Play();
                }
            }
        }
    }

    /// <summary>
    /// Spends one super bolt and fires it from spawn point 0; with sbCount at 0 nothing happens.
    /// </summary>
    public void SuperShot()
    {
        if (sbCount > 0)
        {
            sbCount--;
            Instantiate(SuperBolt, shotSpawn[0].position, shotSpawn[0].rotation);
        }
    }

    void FixedUpdate()
	{
		countbolt.text = sbCount.ToString();

        float moveHorizontal = Input.GetAxis("Horizontal");
        float moveVertical = Input.GetAxis("Vertical");

        // Mouse drag moves the ship only while timeScale is 1 and the pointed world z is below 10.
        // Each step covers deltaTime * 10 of the remaining distance, which is 0.2 with a 0.02
        // second step, toward the pointer with z offset by 1.
        if (Input.GetMouseButton(0) && Time.timeScale == 1)
        {
            if (Camera.main.ScreenToWorldPoint(Input.mousePosition).z < 10)
            {
                targetPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                transform.position = Vector3.Lerp(transform.position, new Vector3(targetPosition.x, transform.position.y, targetPosition.z+1), Time.deltaTime * 10f);
            }
        }

        // Axis input then sets the velocity directly, so with no key held the velocity is zero and
        // a drag moves the ship only through the position lerp.
        Vector3 movement = new Vector3 (moveHorizontal, 0.0f, moveVertical);
        GetComponent<Rigidbody>().velocity = movement * speed;
        
        // Each step the position is clamped to the boundary and y is pinned to 0.
        GetComponent<Rigidbody>().position = new Vector3
        (
            Mathf.Clamp (GetComponent<Rigidbody>().position.x, boundary.xMin, boundary.xMax), 
            0.0f, 
            Mathf.Clamp (GetComponent<Rigidbody>().position.z, boundary.zMin, boundary.zMax)
        );
        
        // Banks around z in proportion to sideways velocity: a velocity x of 5 with tilt 4 gives
        // -20 degrees.
        GetComponent<Rigidbody>().rotation = Quaternion.Euler (0.0f, 0.0f, GetComponent<Rigidbody>().velocity.x * -tilt);
    }

    void OnTriggerEnter(Collider other)
    {

        // Each pickup tag is checked on its own. The pickup is destroyed after its effect, and an
        // effect from bonusFX is spawned at its position.
        if (other.CompareTag("BonusHealth"))
        {
            TakeHealth();
            Instantiate(bonusFX[0], other.transform.position, other.transform.rotation);
            Destroy(other.gameObject);
        }
        if (other.CompareTag("BonusAttackSpeed"))
        {
            // Fire-rate pickups override the rate for 3 seconds, after which Update's timerFire
            // countdown reloads the weapon's own rate.
            fireRate = 0.15f;
            timerFire = 3f;
            Instantiate(bonusFX[1], other.transform.position, other.transform.rotation);
            Destroy(other.gameObject);
        }
        if (other.CompareTag("BonusAntiAS"))
        {
            fireRate = 0.5f;
            timerFire = 3f;
            Instantiate(bonusFX[1], other.transform.position, other.transform.rotation);
            Destroy(other.gameObject);
        }
        if (other.CompareTag("BonusMoney"))
        {
            gc.AddMoney(1000);
            Instantiate(bonusFX[2], other.transform.position, other.transform.rotation);
            Destroy(other.gameObject);
        }
        // Clears money by adding its negative, takes 500 score, which AddScore floors at zero, and
        // then applies a damage hit.
        if (other.CompareTag("BonusAntiMoney"))
        {
            gc.AddMoney(-gc.money);
            gc.AddScore(-500);
            Instantiate(bonusFX[2], other.transform.position, other.transform.rotation);
            Destroy(other.gameObject);
            TakeDamage();
        }
        // Invulnerability turns the collider off and sets the ship to 10% opacity for 3 seconds,
        // until Update's timerBonus countdown restores both.
        if (other.CompareTag("BonusIm"))
        {
            GetComponent<Collider>().enabled = false;

            col = new Color(col.r, col.g, col.b, 0.1f);
         
            mat.SetColor("_Color", col);

            transform.GetChild(2).GetComponent<MeshRenderer>().material = mat;
            timerBonus = 3;
            Instantiate(bonusFX[3], other.transform.position, other.transform.rotation);
            Destroy(other.gameObject);
        }
    }
    
    /// <summary>
    /// Called on contacts, for example by Done_DestroyByContact. It is ignored while imm is set or
    /// during the grace period. A hit the ship survives starts the grace period with the collider
    /// off and drops one weapon level. The last hit spawns the explosion, triggers GameOver and
    /// destroys the ship.
    /// </summary>
    public void TakeDamage()
    {
        if (!imm && !dmgTaken)
        {
            hp-=1;
            ChangeHealth();

            if (hp > 0)
            {
                Instantiate(playerExplosion, transform.position, transform.rotation);
                
                dmgTaken = true;

                // The collider stays off until DamageBlink ends the grace period.
                GetComponent<Collider>().enabled = false;
                    
                if (WeaponCount > 1)
                {
                    WeaponCount -= 1;
                    // A running fire pickup keeps its rate; its end reloads the new level.
                    if (timerFire >= 5)
                        Reload();
                }
            }
            else
            {
                Instantiate(playerExplosion, transform.position, transform.rotation);
                gc.GameOver();
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Runs every frame but acts only while dmgTaken is set. As timer falls from 3, each time it
    /// drops below nextTimer (2.5, 2.25, and so on) the ship toggles between 10% and full opacity.
    /// Once timer goes negative, the counters reset, full opacity returns and the collider is
    /// turned back on.
    /// </summary>
    private void DamageBlink()
    {
        if (dmgTaken)
        {
            if (timer >= 0)
            {
                timer -= Time.deltaTime;
            }

            if (timer < 0)
            {
                timer = 3f;
                nextTimer = 2.5f;
                // An even blinkCount makes the next blink start transparent.
                blinkCount = 6;
                dmgTaken = false;

                col = new Color(col.r, col.g, col.b, 1f);

                mat.SetColor("_Color", col);

                transform.GetChild(2).GetComponent<MeshRenderer>().material = mat;

                GetComponent<Collider>().enabled = true;
            }

            if (timer < nextTimer)
            {

                // Even counts hide the ship and odd counts show it; the steps at 2.5 down to 0.25
                // seconds left give ten toggles before the reset.
                if (blinkCount % 2 == 0)
                {
                    col = new Color(col.r, col.g, col.b, 0.1f);

                    mat.SetColor("_Color", col);

                    transform.GetChild(2).GetComponent<MeshRenderer>().material = mat;
                    
                    blinkCount++;
                }
                else
                {
                    col = new Color(col.r, col.g, col.b, 1f);

                    mat.SetColor("_Color", col);

                    transform.GetChild(2).GetComponent<MeshRenderer>().material = mat;

                    blinkCount++;
                }
                nextTimer -= 0.25f;
            }
        }
    }

    /// <summary>
    /// Below 6 hp the pickup adds one hp and redraws the icons; at 6 it turns into 100 score and
    /// 100 money instead.
    /// </summary>
    public void TakeHealth()
    {
        if (hp < 6)
        {
            hp += 1;
            ChangeHealth();
        }
        else
        {
            gc.AddScore(100);
            gc.AddMoney(100);
        }
    }

    /// <summary>
    /// Hides every icon, then shows the first ones for the current hp: hp 4 enables health[0]
    /// through health[3], and hp 0 shows none.
    /// </summary>
    public void ChangeHealth()
    {
        for (int i = 0; i < health.Length; i++)
        {
            health[i].SetActive(false);
        }

        for (int i = 0; i < hp; i++)
        {
            health[i].SetActive(true);
        }
    }
}
