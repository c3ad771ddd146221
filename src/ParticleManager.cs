using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Spawns the short-lived effects where their argument stands and destroys them after lifeTime.
/// </summary>
public class ParticleManager : MonoBehaviour
{
    public static ParticleManager instance;

    public GameObject splashPr;
    public GameObject bounceRayPr;
    public GameObject explodePr;
    public GameObject coinPr;
    public GameObject confettiPr;
    public GameObject hoopExplodePr; // fragments carrying HelixExplode
    public GameObject textComboPr;
    public ParticleSystem prCamParticles; // camera's particles, switched by BallController
    public float lifeTime = 2f;

    void Awake()
    {
        instance = this;
    }

    public void InsSplashPr(GameObject go)
    {
        Ins(splashPr, go.transform.position);
    }

    public void InsBounceRay(GameObject go)
    {
        Ins(bounceRayPr, go.transform.position);
    }

    public void InsExplodePr(GameObject go)
    {
        Ins(explodePr, go.transform.position);
    }

    public void InsCoinPr(GameObject go)
    {
        Ins(coinPr, go.transform.position);
    }

    public void InsConfettiPr(GameObject go)
    {
        Ins(confettiPr, go.transform.position);
    }

    /// <summary>
    /// go is the broken segment; the fragments stand where its whole helix stood.
    /// </summary>
    public void InsHoopExplode(GameObject go)
    {
        Ins(hoopExplodePr, go.transform.root.position).transform.rotation = go.transform.root.rotation;
    }

    public void InsTextCombo(int combo)
    {
        Ins(textComboPr, textComboPr.transform.position).GetComponent<Text>().text = "+" + combo.ToString();
    }

    GameObject Ins(GameObject prefab, Vector3 position)
    {
        GameObject go = Instantiate(prefab, position, Quaternion.identity);
        Destroy(go, lifeTime);
        return go;
    }
}
