/*
 * Shows where the enemy is. Each frame it moves horizontally to the enemy's x and prints the
 * ghost-to-enemy distance in whole metres. It hides its children while the enemy is on screen, and
 * otherwise uses a band between HideDistance and ShowDistance so it does not flicker.
 */
using UnityEngine;
using TMPro;

public class EnemyArrow : MonoBehaviour
{
    TextMeshPro tmp;
    public float ShowDistance;
    public float HideDistance;
    bool show = true;

    // Start is called before the first frame update
    void Start()
    {
        tmp = GetComponentInChildren<TextMeshPro>();
    }

    // Update is called once per frame
    void Update()
    {
        if (GhostBehaviour.i == null || EnemyBehaviour.i == null) return;

        transform.position = new Vector3(EnemyBehaviour.i.transform.position.x, transform.position.y, transform.position.z);
        // For example, a distance of 12.6 is shown as "13m".
        tmp.text = Mathf.RoundToInt(Vector3.Distance(GhostBehaviour.i.transform.position, EnemyBehaviour.i.transform.position)) + "m";

        float dist = Vector3.Distance(GhostBehaviour.i.transform.position, EnemyBehaviour.i.transform.position);

        // On screen always hides it. Otherwise it hides below HideDistance and reappears only
        // above ShowDistance, so between the two the last state is kept.
        if (PointOnCamera(EnemyBehaviour.i.transform.position)) SetShow(false);
        else if (show && dist < HideDistance) SetShow(false);
        else if (!show && dist > ShowDistance) SetShow(true);
    }

    private bool PointOnCamera(Vector3 point)
    {
        Vector3 screenPoint = Camera.main.WorldToScreenPoint(point);
        // The bounds are inclusive and depth is not checked.
        return 0 <= screenPoint.x && screenPoint.x <= Screen.width && 0 <= screenPoint.y && screenPoint.y <= Screen.height;
    }

    void SetShow(bool val)
    {
        // Only the children are toggled, so this object stays active and Update keeps running.
        if (val != show)
        {
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(val);
            }
            show = val;
        }
    }
}
