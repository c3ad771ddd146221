/*
 * On each pooled spawn, gives the first hoop a random spin and repaints its fragments, counted
 * from diskOdd, with the normal material and the FirstHoop tag, so none of them is a hazard.
 */
using UnityEngine;

public class FirstBalloonHelix : MonoBehaviour, IPooledObject
{

    public float minSpeed;
    public float maxSpeed;
    private float speed;

    public void OnObjectSpawn()
    {


        speed = Random.Range(minSpeed, maxSpeed + 1);
        GetComponent<Rigidbody>().AddTorque(transform.up * speed);



        speed = Random.Range(minSpeed, maxSpeed + 1);

        int hoopChildCount = Manage.instance.diskOdd.transform.childCount;

        for (int i = 0; i < hoopChildCount; i++)
        {
            transform.GetChild(i).GetChild(0).GetComponent<Renderer>().sharedMaterial = Manage.instance.themes[Manage.instance.picker].normalPlatformMat;
            transform.GetChild(i).gameObject.tag = "FirstHoop";
        }







    }
}
