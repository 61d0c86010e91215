/*
 * Draws a short tap effect wherever the player presses a key or mouse button, using a pool of
 * inactive effect objects under the canvas. Start fills the pool with ten clones, and Update takes
 * a free one on each press, places it at the mouse position and animates it. A coroutine
 * deactivates it 0.4 seconds later, which returns it to the pool.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Features.ScreenTap
{
    public class ScreenTap : MonoBehaviour
    {
        [SerializeField] private ScreenTapObject tapObj = null;
        [SerializeField] private Transform canvasTransform = null;

        private List<ScreenTapObject> objects;

        void Start()
        {
            Initialize(10, tapObj);
        }

        private void Initialize(int count, ScreenTapObject sample)
        {
            objects = new List<ScreenTapObject>();
            for (int i = 0; i < count; i++)
            {
                AddObject(sample);
            }
        }

        private void AddObject(ScreenTapObject sample)
        {
            GameObject obj = Instantiate(sample.gameObject);
            obj.transform.SetParent(canvasTransform);
            // Instantiate appends "(Clone)" to the name; copying the sample's name drops it.
            obj.name = sample.name;
            objects.Add(obj.GetComponent<ScreenTapObject>());
            obj.SetActive(false);
        }

        private ScreenTapObject GetObject()
        {
            for (int i = 0; i < objects.Count; i++)
            {
                if (!objects[i].gameObject.activeInHierarchy)
                {
                    return objects[i];
                }
            }
            // Every pooled object is active, so the pool grows by one clone of the first entry,
            // which is then the last item in the list.
            AddObject(objects[0]);
            return objects[objects.Count - 1];
        }

        private IEnumerator HideObject(ScreenTapObject obj, float delay)
        {
            yield return new WaitForSeconds(delay);
            obj.gameObject.SetActive(false);
        }

        void Update()
        {
            if (Input.anyKeyDown)
            {
                var obj = GetObject();
                obj.gameObject.SetActive(true);
                obj.transform.position = Input.mousePosition;
                obj.PlayAnimation();
                StartCoroutine(HideObject(obj, 0.4f));
            }
        }
    }
}
