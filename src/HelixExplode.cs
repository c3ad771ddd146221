/*
 * Turns a hoop into flying debris when it appears. First it recolors its own fragments with
 * randomly chosen hazard or normal materials, changing only materials and not tags. Then every
 * child of its root loses its box collider, becomes a non-kinematic body under gravity, and is
 * thrown with random upward and sideways impulses at a small random scale.
 */
using UnityEngine;
using DG.Tweening;

public class HelixExplode : MonoBehaviour
{
    void Start()
    {
        int hoopChildCount = Manage.instance.hoopChildCount;

        // Refresh Materials For Specific Circle
        for (int i = 0; i < hoopChildCount; i++)
        {

            int changeMaterial = Random.Range(0, Manage.instance.difficulty);

            // As in ThemeSet, 0 and 1 choose the hazard material, so about 2/difficulty of the
            // fragments show as hazards.
            if (changeMaterial == 0 || changeMaterial == 1)
            {


                transform.GetChild(i).GetComponent<Renderer>().sharedMaterial = Manage.instance.themes[Manage.instance.picker].gameOverPlatformMat;



            }
            else
            {
                transform.GetChild(i).GetComponent<Renderer>().sharedMaterial = Manage.instance.themes[Manage.instance.picker].normalPlatformMat;


            }
        }

        // Explode Center

        for (int i = 0; i < gameObject.transform.root.childCount; i++)
        {
            // Each piece draws its own uniform scale between 0.1 and 0.41.
            float randomScaleTwo = Random.Range(0.1f, 0.41f);

            gameObject.transform.root.GetChild(i).GetComponent<BoxCollider>().enabled = false;
            gameObject.transform.root.GetChild(i).GetComponent<Rigidbody>().useGravity = true;
            gameObject.transform.root.GetChild(i).GetComponent<Rigidbody>().isKinematic = false;

            // Integer Random.Range excludes its maximum, so the upward impulse is 2 to 5 and the
            // sideways impulse is -5 to 5.
            gameObject.transform.root.GetChild(i).GetComponent<Rigidbody>().AddForce(Vector3.up * Random.Range(2, 6), ForceMode.Impulse);
            gameObject.transform.root.GetChild(i).GetComponent<Rigidbody>().AddForce(Vector3.right * Random.Range(-5, 6), ForceMode.Impulse);
            gameObject.transform.root.GetChild(i).localScale = new Vector3(randomScaleTwo, randomScaleTwo, randomScaleTwo);
        }

    }

}
