/*
 * Small script utilities: clamping, string concatenation, the distance between points written as
 * text, and random integers from one shared generator. Each method pops its arguments in reverse
 * order and pushes one result, without going through MainThread.
 */
using MojoSharp.Context;
using System;
using System.Globalization;
using UnityEngine;

namespace MojoSharp.Machine
{
    public class Operations : Class
    {
        private static readonly System.Random random = new System.Random();

        public Operations(VirtualMachine vm, Stack stack, MojoSharp.Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread)
        {
        }

        [ClassMethod("float", "number value, number min, number max", "The float result between the min and max values")]
        public void Clamp()
        {
            float max = Stack.PopNumber();
            float min = Stack.PopNumber();
            float value = Stack.PopNumber();
            // Mathf.Clamp pins the value to the range: Clamp(12, 0, 10) pushes 10 and Clamp(-3, 0,
            // 10) pushes 0.
            float result = Mathf.Clamp(value, min, max);
            Stack.Push(result);
        }

        [ClassMethod("string", "string string1, string string2", "Adds two strings")]
        public void Concatenate()
        {
            string param2 = Stack.PopString();
            // param1 is popped second because it was pushed first, so Concatenate("ab", "cd")
            // gives "abcd".
            string param1 = Stack.PopString();
            Stack.Push(param1 + param2);
        }

        [ClassMethod("float", "string point1, string point2", "Distance between two points")]
        public void Distance()
        {
            string param2 = Stack.PopString();
            string param1 = Stack.PopString();
            Vector3 point1 = StringToVector3(param1);
            Vector3 point2 = StringToVector3(param2);
            // For example, Distance("(0,0,0)", "(3,4,0)") parses both points and pushes 5.
            Stack.Push(Vector3.Distance(point1, point2));
        }

        [ClassMethod("int", "number minValue, number maxValue", "Returns an integer greater than or equal to minValue and less than maxValue")]
        public void RandomInt()
        {
            // The cast truncates toward zero, so 2.9 becomes 2. Random.Next excludes max, so
            // RandomInt(1, 4) yields 1, 2 or 3, equal bounds return min, and it throws
            // ArgumentOutOfRangeException when min exceeds max.
            int max = (int)Stack.PopNumber();
            int min = (int)Stack.PopNumber();

            // The generator is shared by every script thread, so each draw takes its lock.
            lock (random)
            {
                Stack.Push(random.Next(min, max));
            }
        }

        /// <summary>
        /// Accepts "x,y,z" with optional parentheses, e.g. "(1,2,3)"; the numbers are read with a
        /// dot as the decimal separator, whatever the culture.
        /// </summary>
        private Vector3 StringToVector3(string sVector)
        {
            // Remove the parentheses
            if (sVector.StartsWith("(") && sVector.EndsWith(")"))
            {
                sVector = sVector.Substring(1, sVector.Length - 2);
            }

            // split the items
            string[] sArray = sVector.Split(',');

            // store as a Vector3
            Vector3 result = new Vector3(
                float.Parse(sArray[0], CultureInfo.InvariantCulture),
                float.Parse(sArray[1], CultureInfo.InvariantCulture),
                float.Parse(sArray[2], CultureInfo.InvariantCulture));

            return result;
        }
    }
}
