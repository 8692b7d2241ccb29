/*
 * Assigns hide points to soldiers. The points are every Transform under this object, including the
 * object itself, and each has an occupied flag. GetRandomClosestPoint picks a random free point
 * among the four nearest, marks it occupied, and frees the soldier's previous point. Start
 * deactivates the hierarchy, so the points serve only as positions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HidePoints : SingletonMonoBehaviour<HidePoints>
{
    private Transform[] points;
    private bool[] isOccupied;

    protected override void Awake()
    {
        base.Awake();
        _instance = this;
        points = GetComponentsInChildren<Transform>();
        isOccupied = new bool[points.Length];
    }

    private void Start()
    {
        gameObject.SetActiveRecursively(false);
    }

    private void Update(){
    }


    private Dictionary<Transform, int> cacheIdx = new Dictionary<Transform, int>();
    public Transform GetRandomClosestPoint(Transform soldier)
    {
        List<System.Tuple<int, float>> cand = new List<System.Tuple<int, float>>();
        for (var idx = 0; idx < points.Length; idx++)
        {
            if (isOccupied[idx])
                continue;

            float d = SqrDistance(soldier.position, points[idx].position);
            cand.Add(new System.Tuple<int, float>(idx, d));
        }
        cand.Sort((a, b) =>
        {
            if (a.Item2 > b.Item2) return 1;
            if (a.Item2 < b.Item2) return -1;
            return 0;
        });
        if (cand.Count == 0)
            return null;

        int k = 4;
        // The range is [0, min(4, count)). With 7 free points one of the 4 nearest is chosen; with
        // 2 free points, one of those 2.
        int realIdx = Random.Range(0, cand.Count >= k ? k : cand.Count);

        var index = cand[realIdx].Item1;
        var result = points[index];

        // The previous point is released before the new one is marked, so each soldier holds at
        // most one point.
        int cachedIdx;
        if (cacheIdx.TryGetValue(soldier, out cachedIdx))
        {
            isOccupied[cachedIdx] = false;
        }
        isOccupied[index] = true;
        cacheIdx[soldier] = index;

        return result;
    }

    public int GetIndex(Transform point)
    {
        for (int i = 0; i < points.Length; i++)
        {
            if (points[i] == point)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Squared distance is enough for sorting and skips the square root.
    /// </summary>
    public float SqrDistance(Vector3 a, Vector3 b)
    {
        Vector3 vector = new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        return vector.x * vector.x + vector.y * vector.y + vector.z * vector.z;
    }
}
