using System.Collections.Generic;
using UnityEngine;

// Points the child "arrow" from the user at the nearest living enemy within range
public class enemyDetector : MonoBehaviour
{
    public float range; // set by User from Bonuses.detector

    private GameObject arrow;
    private List<GameObject> died = new List<GameObject>();

    void Start()
    {
        arrow = transform.Find("arrow").gameObject;
    }

    void Update()
    {
        Vector3 from = transform.parent.position;
        Enemy nearest = null;
        float best = range;
        foreach (Enemy e in FindObjectsOfType<Enemy>())
        {
            float d = Vector2.Distance(from, e.transform.position);
            if (d <= best && !died.Contains(e.gameObject))
            {
                best = d;
                nearest = e;
            }
        }

        arrow.SetActive(nearest != null);
        if (nearest != null)
        {
            // getAngle is clockwise from up in radians; the arrow image points up
            float angle = Main.getAngle(from, nearest.transform.position);
            arrow.transform.rotation = Quaternion.Euler(0, 0, -angle * Mathf.Rad2Deg);
        }
    }

    public void EnemyDied(GameObject enemy)
    {
        died.Add(enemy);
    }
}
