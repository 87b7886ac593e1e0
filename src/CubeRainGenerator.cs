/*
 * Spawns decorative cubes one per interval, at random points within a sphere around this object's
 * position, from Run until Stop. Each cube gets a random red or blue tag and its Block materials,
 * then has its Block swapped for a SimpleBlock.
 */
using System.Collections;
using UnityEngine;

public class CubeRainGenerator : MonoBehaviour
{
    public GameObject CubePrefab;

    private static CubeRainGenerator _instance;
    private float _radius;
    private float _time;
    private bool _run;

    public static CubeRainGenerator Instance
    {
        get { return _instance; }
    }

    public Vector3 Position
    {
        get { return gameObject.transform.position; }
        private set { gameObject.transform.position = value; }
    }

    private void Awake()
    {
        _instance = this;
    }

    public void Run(Vector3 position, float radius, float time)
    {
        Position = position; 
        _radius = radius;
        _time = time;
        // Calling Run again starts a second loop that shares this flag, and Stop ends both loops.
        _run = true;
        StartCoroutine(Go());
    }

    public void Stop()
    {
        _run = false;
    }

    private IEnumerator Go()
    {
        while (_run)
        {
            // Integer Random.Range excludes its max, so the angles run from 0 to 359 and the tag
            // pick is 0 or 1.
            var cube = (GameObject)Instantiate(CubePrefab, Position + Random.insideUnitSphere*_radius,
                                               Quaternion.Euler(Random.Range(0, 360), Random.Range(0, 360),
                                                                Random.Range(0, 360)));
            cube.tag = Random.Range(0, 2) == 0 ? Constants.Tags.RedFigure : Constants.Tags.BlueFigure;
            cube.GetComponent<Block>().ApplyMaterial();
            Destroy(cube.GetComponent<Block>());
            cube.AddComponent<SimpleBlock>();
            yield return new WaitForSeconds(_time);
        }
    }
}
