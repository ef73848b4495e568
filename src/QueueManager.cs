using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Closes up the queue: customer i is renamed i, takes queue number and sorting order i, and walks to
/// the slot spacing * i right of the first slot.
/// </summary>
public class QueueManager : MonoBehaviour
{
    public Transform firstSlot;
    public float spacing = 0.84f;

    public void UpdateQueue(List<GameObject> customers)
    {
        for (int i = 0; i < customers.Count; i++)
        {
            GameObject customer = customers[i];
            customer.name = i.ToString();
            customer.GetComponent<Customer>().currentQueueNumber = i;
            customer.GetComponent<SpriteRenderer>().sortingOrder = i;
            float targetX = firstSlot.position.x + i * spacing;
            Vector3 from = customer.transform.position;
            LeanTween.value(customer, (float x) =>
            {
                customer.transform.position = new Vector3(x, from.y, from.z);
            }, from.x, targetX, 0.5f);
        }
    }
}
