/*
 * Keeps one shared registry of ninja transforms and their last reported positions, and answers
 * nearest-target queries against it. Ninjas push their position through updatePosition, and
 * requestClosestNinja then ranks the stored positions rather than live transforms.
 * requestClosestAxe instead scans the children of the GameManager's idle-axe parent directly.
 * Matching is by object name throughout, so names must be unique.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; any later instance removes itself in Awake.
    /// </summary>
    public static AIManager Instance;

    /// <summary>
    /// Parallel to locations: index i of one list pairs with index i of the other, so both must be
    /// filled to the same length.
    /// </summary>
    public List<Transform> ninjas;
    public List<Vector3> locations;

    private float xlocation;
    private float ylocation;
    private float nearestDistance;

    private string myName;

    private Transform nearestNinja;
    private Transform nearestAxe;

    private float nearestAxeDistance;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // Destroys only this component, not its GameObject.
            Destroy(this);
        }
    }

    /// <summary>
    /// Copies the position into the slot whose ninja shares this name; a name not in the list
    /// changes nothing, and duplicate names update every match.
    /// </summary>
    public void updatePosition(Transform myNinja)
    {
        for (int i = 0; i < ninjas.Count; i++)
        {
            if (ninjas[i].name == myNinja.name)
            {
                locations[i] = myNinja.position;
            }
        }
    }

    /// <summary>
    /// Uses squared distances in x and y only, which rank the same as true distances without a
    /// square root. Needs at least two ninjas in the list.
    /// </summary>
    public Transform requestClosestNinja(GameObject myNinja)
    {
        myName = myNinja.GetComponent<Ninja>().name;
        xlocation = myNinja.transform.position.x;
        ylocation = myNinja.transform.position.y;

        // Seeds the search with any ninja other than the caller: index 1 if the caller is index 0,
        // otherwise index 0.
        if (myName == ninjas[0].name)
        {
            nearestNinja = ninjas[1];
            nearestDistance = (locations[1].x - xlocation) * (locations[1].x - xlocation) + (locations[1].y - ylocation) * (locations[1].y - ylocation);

        }
        else
        {
            nearestNinja = ninjas[0];
            nearestDistance = (locations[0].x - xlocation) * (locations[0].x - xlocation) + (locations[0].y - ylocation) * (locations[0].y - ylocation);
        }

        // An inactive seed gets an infinite distance so that any active ninja beats it; if none
        // are active, the inactive seed is returned.
        if (!nearestNinja.gameObject.activeSelf)
        {
            nearestDistance = float.MaxValue;
        }

        // Starts at 1 because index 0 was either the seed or the caller; the caller is skipped by
        // name.
        for (int i = 1; i < ninjas.Count; i++)
        {
            if (ninjas[i].name != myName)
            {
                if (ninjas[i].gameObject.activeSelf)
                {
                    if ((locations[i].x - xlocation) * (locations[i].x - xlocation) + (locations[i].y - ylocation) * (locations[i].y - ylocation) < nearestDistance)
                    {
                        nearestNinja = ninjas[i];
                        nearestDistance = (locations[i].x - xlocation) * (locations[i].x - xlocation) + (locations[i].y - ylocation) * (locations[i].y - ylocation);
                    }
                }
            }
        }

        return nearestNinja;
    }

    /// <summary>
    /// Ranks idle axes by live 2D distance to the caller.
    /// </summary>
    public Transform requestClosestAxe(GameObject myNinja)
    {
        if (GameManager.Instance.idleAxesParent.childCount > 0)
        {
            nearestAxe = GameManager.Instance.idleAxesParent.GetChild(0);
            nearestAxeDistance = Vector2.Distance(GameManager.Instance.idleAxesParent.GetChild(0).position, myNinja.transform.position);

            for (int i = 1; i < GameManager.Instance.idleAxesParent.childCount; i++)
            {
                if (Vector2.Distance(GameManager.Instance.idleAxesParent.GetChild(i).position, myNinja.transform.position) < nearestAxeDistance)
                {
                    nearestAxe = GameManager.Instance.idleAxesParent.GetChild(i);
                    nearestAxeDistance = Vector2.Distance(GameManager.Instance.idleAxesParent.GetChild(i).position, myNinja.transform.position);
                }
            }
        }
        // With no idle axes the loop is skipped and the value stored by an earlier call is
        // returned, or null if none was ever found.
        return nearestAxe;
    }
}
