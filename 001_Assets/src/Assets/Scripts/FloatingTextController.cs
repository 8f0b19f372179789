/*
 * Shows damage numbers that follow objects. AddDamageNumbers spawns a text prefab from Resources
 * under this object and records it. Each frame, Update moves each label to its target's x and z.
 * The label's y is the target renderer's bounds height, used as a world height. A coroutine
 * removes and destroys each label one second after it is added.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FloatingTextController : MonoBehaviour
{
    public struct FloatingNumber
    {
        public GameObject attachedObject;
        public int damage;
        public GameObject damageNumber;
        public float height;
    }

    /// <summary>
    /// Created in Start, so AddDamageNumbers needs Start to have run first.
    /// </summary>
    List<FloatingNumber> floatingNumbers;

    // Start is called before the first frame update
    void Start()
    {
        floatingNumbers = new List<FloatingNumber>();
    }

    // Update is called once per frame
    void Update()
    {
        if (floatingNumbers.Count > 0)
        {
            foreach (FloatingNumber f in floatingNumbers)
            {
                Vector3 targetPosition = f.attachedObject.transform.position;
                targetPosition.y = f.height;
                f.damageNumber.transform.position = targetPosition;
            }
        }
    }

    public void AddDamageNumbers(GameObject attachedObject, int damage)
    {
        FloatingNumber floatingNumber = new FloatingNumber();
        floatingNumber.attachedObject = attachedObject;
        floatingNumber.damage = damage;
        floatingNumber.damageNumber = Instantiate(Resources.Load<GameObject>("UI/Prefabs/FloatingText"), transform);
        floatingNumber.damageNumber.GetComponentInChildren<Text>().text = damage.ToString();
        // Bounds size, not the top edge, is used, so the label's world y is the object's height
        // whatever its position.
        floatingNumber.height = attachedObject.GetComponentInChildren<Renderer>().bounds.size.y;
        floatingNumbers.Add(floatingNumber);

        StartCoroutine(RemoveDamageNumber(floatingNumber));
    }

    private IEnumerator RemoveDamageNumber(FloatingNumber number)
    {
        yield return new WaitForSeconds(1.0f);
        // Remove compares struct fields, and each entry holds its own spawned label, so only this
        // entry matches.
        floatingNumbers.Remove(number);
        Destroy(number.damageNumber);
    }
}
