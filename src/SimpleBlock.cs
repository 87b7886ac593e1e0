/*
 * A lighter figure with no score, lives or bonuses. When killed, it plays the blue or red hit
 * sound by tag, with no sound for any other tag. It then spawns debris, passes its tag to that
 * debris and destroys itself. In play mode, Update kills it once it falls below y = -1.
 */
using UnityEngine;

public class SimpleBlock : MonoBehaviour
{
    public void Kill()
    {
        switch (tag)
        {
            case "BlueFigure":
                Audio.Instance.PlayAudioClip(Audio.Instance.BlueHitSound[UnityEngine.Random.Range(0, Audio.Instance.BlueHitSound.Length)], Vector3.zero, false);
                break;
            case "RedFigure":
                Audio.Instance.PlayAudioClip(Audio.Instance.RedHitSound[UnityEngine.Random.Range(0, Audio.Instance.RedHitSound.Length)], Vector3.zero, false);
                break;
        }
        GameObject debris = (GameObject)Instantiate(CommonObject.Instance.DebrisPrefab, transform.position,
                                                    Quaternion.identity);
        debris.GetComponent<Debris>().Go(tag);
        Destroy(gameObject);
    }

    void Update()
    {
        //Вылетание фигурки за границу сцены
        if (!Application.isPlaying) return;
        if (transform.position.y < -1f)
            Kill();
    }
}
