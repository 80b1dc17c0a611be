/*
 * Static helpers for the pointer position, 2D raycasts, comma splitting, interval remapping,
 * base64 DataContract serialization and an exclusive range check. The mouse helpers convert
 * Input.mousePosition through Camera.main, and Ray2D and Ray2DAll cast from that world point.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.IO;

using UnityEngine;

namespace Zalmera
{
    public static class Utilities
    {
        public static Vector2 MousePosition
        {
            // Converting to Vector2 drops the world z.
            get { return Camera.main.ScreenToWorldPoint(Input.mousePosition); }
        }

        public static Vector2 MousePositionViewport
        {
            get { return Camera.main.ScreenToViewportPoint(Input.mousePosition); }

             
        }

        public static string GetUDID
        {
            get
            {
                Debug.Log("### DEVICE ID: " + SystemInfo.deviceUniqueIdentifier);
                return SystemInfo.deviceUniqueIdentifier;
            }
        }

        /// <summary>
        /// Recursive: the components under each child are added before the child's own component,
        /// so the list runs deepest first. The component on transformForSearch itself is never
        /// included.
        /// </summary>
        public static List<T> GetChildsComponents<T>(Transform transformForSearch) where T : Component
        {
            List<T> list = new List<T>();

            foreach(Transform child in transformForSearch)
            {
                list.AddRange(GetChildsComponents<T>(child));

                T component = child.gameObject.GetComponent<T>();
                if(component != null)
                    list.Add(component);            
            }

            return list;
        }


        public static RaycastHit2D Ray2D(LayerMask layer)
        {
            // A zero direction finds colliders on the given layers that overlap the point itself.
            return Physics2D.Raycast(MousePosition, Vector2.zero, Mathf.Infinity, layer);
        }

        public static RaycastHit2D Ray2DCustom(LayerMask layer, Vector3 position)
        {
            return Physics2D.Raycast(position, Vector2.zero, Mathf.Infinity, layer);
        }    

        public static RaycastHit2D Ray2DCustomDown(LayerMask layer, Vector3 position)
        {
            // -Vector2.up casts straight down in world space from position.
            return Physics2D.Raycast(position, -Vector2.up, Mathf.Infinity, layer);
        }

        public static RaycastHit2D Ray2DCustomUp(LayerMask layer, Vector3 position)
        {
            return Physics2D.Raycast(position, Vector2.up, Mathf.Infinity, layer);
        }

        public static RaycastHit2D[] Ray2DAll(LayerMask layer)
        {
            return Physics2D.RaycastAll(MousePosition, Vector2.zero, Mathf.Infinity, layer);
        }

        public static RaycastHit2D[] Ray2DAllCustom(LayerMask layer, Vector3 position)
        {
            return Physics2D.RaycastAll(position, Vector2.zero, Mathf.Infinity, layer);
        }

        public static string[] SplitStringComma(string text)
        {
            return text.Split(',');
        }

        /// <summary>
        /// Gives the same pieces as SplitStringComma, but as a List: "a,,b" gives "a", "", "b".
        /// </summary>
        public static List<string> SplitStringToList(string text)
        {
            List<string> output = new List<string>();
            string[] array = text.Split(',');
            foreach (string s in array)
            {
                output.Add(s);
            }
            return output;
        }

        /// <summary>
        /// Linear map: 5 taken from 0..10 to 0..100 gives 0 + 5 * 100 / 10 = 50. Values outside the
        /// source range extrapolate, and equal fromMin and fromMax divide by zero.
        /// </summary>
        public static float RemapInterval(float value, float fromMin, float fromMax, float toMin, float toMax)
        {
            return (toMin + (value - fromMin) * (toMax - toMin) / (fromMax - fromMin));
        }



        /// <summary>
        /// Writes T as DataContract XML into memory and returns those bytes as base64.
        /// DeserializeObject reverses this.
        /// </summary>
        public static string SerializeObject<T>(T objectToSerialize)
        {
            DataContractSerializer serializer = new DataContractSerializer(typeof(T));
            MemoryStream ms = new MemoryStream();
            try
            {
                serializer.WriteObject(ms, objectToSerialize);
                ms.Position = 0;
                return Convert.ToBase64String(ms.ToArray());
            }
            finally
            {
                ms.Close();
            }
        }

        public static T DeserializeObject<T>(string str)
        {
            DataContractSerializer serializer = new DataContractSerializer(typeof(T));
            // Text that is not valid base64 throws a FormatException here.
            byte[] b = Convert.FromBase64String(str);
            MemoryStream ms = new MemoryStream(b);
            try
            {
                return (T)serializer.ReadObject(ms);
            }
            finally
            {
                ms.Close();
            }
        }

        /// <summary>
        /// Both limits are exclusive: IsInRange(1, 1, 2) is false, and IsInRange(1.5, 1, 2) is
        /// true.
        /// </summary>
        public static bool IsInRange(float val, float minLimit, float maxLimit)
        {
            if (val > minLimit && val < maxLimit)
                return true;
            return false;
        }
    }
}
