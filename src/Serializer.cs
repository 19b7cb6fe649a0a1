/*
 * Converts objects to and from byte arrays with SharpSerializer in two pairs: the XML pair passes
 * false to the constructor, selecting XML mode, and the other pair passes true, selecting binary
 * mode. Each method works on an in-memory stream and catches every exception. It logs the
 * exception and returns null or default(T) instead, so callers must check the result.
 */
using System.IO;
using UnityEngine;
using Polenter.Serialization;

public static class Serializer
    {
        /// <summary>
        /// Used for maps and options
        /// </summary>
        public static byte[] SerializeXML<T>(T values)
        {
            try
            {
                using (var memoryStream = new MemoryStream())
                {
                    // A new serializer is created on each call, so no state is shared between
                    // calls.
                    var serializer = new SharpSerializer(false);
                    serializer.Serialize(values, memoryStream);
                    // ToArray copies the written bytes out before the stream is disposed.
                    return memoryStream.ToArray();
                }
            }
            catch (System.Exception e)
            {
                Debug.Log(e);
                // Null signals failure; the exception is only logged, never rethrown.
                return null;
            }
        }


        /// <summary>
        /// Used for savings
        /// </summary>
        public static byte[] Serialize(object values)
        {
            try
            {
                using (var memoryStream = new MemoryStream())
                {
                    // Binary mode, so these bytes can be read back by Deserialize but not by
                    // DeserializeXML.
                    var serializer = new SharpSerializer(true);
                    serializer.Serialize(values, memoryStream);
                    var arr = memoryStream.ToArray();
                    return arr;
                }
            }
            catch (System.Exception e)
            {
                Debug.Log(e);
                return null;
            }
        }


        /// <summary>
        /// Used for maps and options
        /// </summary>
        public static T DeserializeXML<T>(byte[] input)
        {
            try
            {
                // A null input makes the MemoryStream constructor throw, and the catch then
                // returns default(T).
                using (var memoryStream = new MemoryStream(input))
                {
                    var serializer = new SharpSerializer(false);
                    T obj = (T)serializer.Deserialize(memoryStream);
                    return obj;
                }
            }
            catch (System.Exception e)
            {
                Debug.Log(e);
                return default(T);
            }
        }


        /// <summary>
        /// Used for savings
        /// </summary>
        public static T Deserialize<T>(byte[] input)
        {
            try
            {
                using (var memoryStream = new MemoryStream(input))
                {
                    var serializer = new SharpSerializer(true);
                    // The cast throws if the stored object is not a T. For value types the
                    // default(T) that follows, such as 0 or false, looks the same as a real
                    // result.
                    T obj = (T)serializer.Deserialize(memoryStream);
                    return obj;
                }
            }
            catch (System.Exception e)
            {
                Debug.Log(e);
                return default(T);
            }
        }

    }
