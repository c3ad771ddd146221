/*
 * Spinning coin pickup: it gets a random torque on start. When touched by an object named Digger
 * or ConeHexagon, it plays a sound, adds a coin, refreshes and shakes the coin text, and hides
 * itself.
 */
using UnityEngine;
using DG.Tweening;

public class Gem : MonoBehaviour
{
    public float minSpeed;
    public float maxSpeed;
    private float speed;

	
	void Start ()
    {
        GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        // Float Random.Range includes both ends, so maxSpeed + 1 lets the speed reach one past
        // maxSpeed.
        speed = Random.Range(minSpeed, maxSpeed + 1);
        GetComponent<Rigidbody>().AddTorque(transform.up * speed);
    }

    void OnTriggerEnter(Collider col)
    {


        if (col.gameObject.name == "Digger" || col.gameObject.name == "ConeHexagon")
        {
            AudioManager.instance.SoundGem();

            PlayerInfo.instance.coins += 1;
            Manage.instance.coinText.transform.DOShakeScale(0.5f, 0.5f, 10, 45, true);
            Manage.instance.coinText.text = PlayerInfo.instance.coins.ToString();
            ParticleManager.instance.InsCoinPr(this.gameObject);
            // Deactivated, so the pool hands it out again.
            this.gameObject.SetActive(false);

        }
    }

    void Shake()
    {
        gameObject.transform.DOShakeScale(0.5f, new Vector3(0, -0.75f, 0f), 15, 45, true);
    }
    
}
