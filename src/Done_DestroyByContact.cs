/*
 * Handles contacts on this object's trigger. It first drops pairs that should not interact, then
 * spends hp on contact with the player or any other hittable object, spawning lowExplosion on each
 * hit. When hp reaches zero it awards scoreValue, may drop a bonus, spawns the main explosion and
 * destroys itself. Shields, and the object tagged Super, destroy it at once through Die without
 * scoring. The game controller is found once at Start by its tag.
 */
using UnityEngine;

public class Done_DestroyByContact : MonoBehaviour
{
	public GameObject explosion;
    public GameObject lowExplosion;
    public GameObject[] bonus;
    public int scoreValue;
    public int hp;
    private int bonusIndex;
    private Done_GameController gameController;

    void Start()
	{
		GameObject gameControllerObject = GameObject.FindGameObjectWithTag("GameController");
		if (gameControllerObject != null)
		{
			gameController = gameControllerObject.GetComponent<Done_GameController>();
		}
		if (gameController == null)
		{
			Debug.Log("Cannot find 'GameController' script");
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
        // Once hp is spent, later contacts before the deferred destroy neither hit nor score again.
        if (hp <= 0)
            return;

		// Boundaries, enemies, enemy bolts and pickups as the other collider are ignored, and so
		// is every contact when this object is itself a pickup, so pickups take no damage here.
		if (other.tag == "Boundary" || other.tag == "Enemy" || other.tag == "EnemyBolt"
            || other.tag == "BonusHealth" || other.tag == "BonusAttackSpeed" || other.tag == "BonusAntiAS"
            || other.tag == "BonusAntiMoney" || other.tag == "BonusMoney" || other.tag == "BonusIm"
            || transform.tag == "BonusHealth" || transform.tag == "BonusIm" || transform.tag == "BonusMoney"
            || transform.tag == "BonusAttackSpeed" || transform.tag == "BonusAntiAS" || transform.tag == "BonusAntiMoney")
			return;

        // Enemy bolts and untagged objects do not affect each other, whichever of the two runs
        // this check.
        if (transform.tag == "Untagged" && other.tag == "EnemyBolt" || transform.tag == "EnemyBolt" && other.tag == "Untagged")
            return;

        // A shield absorbs enemies and enemy bolts: the shield takes one damage and this object
        // dies whatever hp it has left.
        if (other.tag == "Shield")
        {
            if(transform.tag == "EnemyBolt" || transform.tag == "Enemy")
            {
                other.GetComponent<Shield>().TakeDamage();
                Die();
            }
        }

        // The Super object destroys only objects whose parent is named Enemies.
        if (other.tag == "Super" && transform.parent!=null && transform.parent.name=="Enemies")
        {
            Die();
        }

        // Player contact counts only while the player's fifth child is inactive. The player takes
        // one damage, and this object loses one hp.
        if (other.tag == "Player" && !other.transform.GetChild(4).gameObject.activeSelf)
        {
            other.GetComponent<Done_PlayerController>().TakeDamage();
            hp--;

            if (lowExplosion != null)
            {
                Instantiate(lowExplosion, transform.position, transform.rotation);
            }

            // Score is awarded only on the hit that brings hp to zero or below.
            if (hp <= 0)
            gameController.AddScore(scoreValue);

            if (explosion != null && hp<=0)
            {
                Instantiate(explosion, transform.position, transform.rotation);
                Destroy(gameObject);
            }
            if(explosion == null && hp<=0)
            Destroy(gameObject);
        }

        // Each remaining contact costs one hp and destroys the other object, whether or not this
        // object survives.
        if (other.tag != "Player" && other.tag != "Super" && other.tag!="Shield")
        {
            hp--;

            if (lowExplosion != null)
            {
                Instantiate(lowExplosion, transform.position, transform.rotation);
            }

            Destroy(other.gameObject);

            if (hp <= 0)
            {
                gameController.AddScore(scoreValue);
                if (transform.tag == "Enemy" && bonus.Length > 0)
                {
                    // Random.Range(0, 10) returns 0 to 9, so about one enemy kill in ten drops a
                    // bonus, chosen uniformly from the bonus array.
                    if (Random.Range(0, 10) == 1)
                    {
                        bonusIndex = Random.Range(0, bonus.Length);
                        Instantiate(bonus[bonusIndex], transform.position, bonus[bonusIndex].transform.rotation);
                    }
                }
            }
            if (explosion != null && hp <= 0)
            {
                Instantiate(explosion, transform.position, transform.rotation);
                Destroy(gameObject);
            }
            if (explosion == null && hp <= 0)
                Destroy(gameObject);
        }
    }

    /// <summary>
    /// Sets hp to zero so the guard at the top ignores further contacts, then explodes if an
    /// explosion is set and destroys this object; no score is awarded.
    /// </summary>
    public void Die()
    {
        hp = 0;

        if (explosion != null && hp <= 0)
        {
            Instantiate(explosion, transform.position, transform.rotation);
            Destroy(gameObject);
        }
        if (explosion == null && hp <= 0)
            Destroy(gameObject);
    }
}
