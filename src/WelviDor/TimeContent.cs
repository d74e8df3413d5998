/*
 * Pairs a time with a text, where equality, hashing, ordering and every comparison operator look
 * only at time and ignore content. Equality uses Mathf.Approximately, so times within its
 * tolerance count as equal, while CompareTo uses exact float comparison. The operators combine
 * both: < and > are false for nearly equal times, and <= and >= are true for them. Operators exist
 * for TimeContent, float and int on either side, so a value can be compared directly with a plain
 * number. Json output writes time before content.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace WelviDor
{
    [System.Serializable]
    public struct TimeContent
        : System.IEquatable<TimeContent>, System.IEquatable<float>, System.IEquatable<int>,
            System.IComparable<TimeContent>, System.IComparable<float>, System.IComparable<int>, System.IComparable
    {
        /// <summary>
        /// The default struct has time 0 and a null content, unlike the one-argument constructor,
        /// which sets string.Empty.
        /// </summary>
        public static readonly TimeContent empty = new TimeContent();

        [JsonProperty(Order = 1)] public float time;

        [JsonProperty(Order = 2)] public string content;

        public TimeContent(float time) : this(time, string.Empty)
        {
        }

        public TimeContent(float time, string content)
        {
            this.time = time;
            this.content = content;
        }

        /// <summary>
        /// Only time is hashed, matching Equals, which ignores content.
        /// </summary>
        public override int GetHashCode()
        {
            return time.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("{0}: {1}", time, content);
        }

        /// <summary>
        /// Accepts boxed int and float as well as TimeContent, e.g. new TimeContent(2f,
        /// "x").Equals(2) is true; a boxed double or any other type gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (obj is int)
            {
                var time2 = (int) obj;
                return Mathf.Approximately(time, time2);
            }

            if (obj is float)
            {
                var time2 = (float) obj;
                return Mathf.Approximately(time, time2);
            }

            if (obj is TimeContent)
            {
                var other = (TimeContent) obj;
                return Mathf.Approximately(time, other.time);
            }

            return false;
        }

        public bool Equals(TimeContent other)
        {
            return Mathf.Approximately(time, other.time);
        }

        public bool Equals(float other)
        {
            return Mathf.Approximately(time, other);
        }

        public bool Equals(int other)
        {
            return Mathf.Approximately(time, other);
        }

        /// <summary>
        /// The comparison is exact, so sorting keeps a definite order even for times that Equals
        /// treats as the same.
        /// </summary>
        public int CompareTo(TimeContent other)
        {
            return time.CompareTo(other.time);
        }

        public int CompareTo(float other)
        {
            return time.CompareTo(other);
        }

        public int CompareTo(int other)
        {
            // The int is converted to float before the comparison.
            return time.CompareTo(other);
        }

        /// <summary>
        /// Null and unrecognized types both sort before this value by returning 1, rather than
        /// throwing.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
                return 1;
            if (obj is int)
            {
                var time2 = (int) obj;
                return time.CompareTo(time2);
            }

            if (obj is float)
            {
                var time2 = (float) obj;
                return time.CompareTo(time2);
            }

            if (obj is TimeContent)
            {
                var other = (TimeContent) obj;
                return time.CompareTo(other.time);
            }

            return 1;
        }

        /// <summary>
        /// Content is ignored, so (1f, "a") == (1f, "b") is true.
        /// </summary>
        public static bool operator ==(TimeContent lhs, TimeContent rhs)
        {
            return Mathf.Approximately(lhs.time, rhs.time);
        }

        public static bool operator !=(TimeContent lhs, TimeContent rhs)
        {
            return !Mathf.Approximately(lhs.time, rhs.time);
        }

        /// <summary>
        /// Times within the Approximately tolerance are excluded first, so &lt; is false for them
        /// even when lhs.time is slightly smaller.
        /// </summary>
        public static bool operator <(TimeContent lhs, TimeContent rhs)
        {
            return !Mathf.Approximately(lhs.time, rhs.time) && lhs.time < rhs.time;
        }

        public static bool operator >(TimeContent lhs, TimeContent rhs)
        {
            return !Mathf.Approximately(lhs.time, rhs.time) && lhs.time > rhs.time;
        }

        public static bool operator <=(TimeContent lhs, TimeContent rhs)
        {
            // True for nearly equal times even if lhs.time is slightly larger, so <= is not simply
            // the negation of >.
            return lhs.time < rhs.time || Mathf.Approximately(lhs.time, rhs.time);
        }

        public static bool operator >=(TimeContent lhs, TimeContent rhs)
        {
            return lhs.time > rhs.time || Mathf.Approximately(lhs.time, rhs.time);
        }

        /// <summary>
        /// The float overloads repeat the TimeContent rules with the number in place of the other
        /// time.
        /// </summary>
        public static bool operator ==(TimeContent lhs, float rhs)
        {
            return Mathf.Approximately(lhs.time, rhs);
        }

        public static bool operator !=(TimeContent lhs, float rhs)
        {
            return !Mathf.Approximately(lhs.time, rhs);
        }

        public static bool operator <(TimeContent lhs, float rhs)
        {
            return !Mathf.Approximately(lhs.time, rhs) && lhs.time < rhs;
        }

        public static bool operator >(TimeContent lhs, float rhs)
        {
            return !Mathf.Approximately(lhs.time, rhs) && lhs.time > rhs;
        }

        public static bool operator <=(TimeContent lhs, float rhs)
        {
            return lhs.time < rhs || Mathf.Approximately(lhs.time, rhs);
        }

        public static bool operator >=(TimeContent lhs, float rhs)
        {
            return lhs.time > rhs || Mathf.Approximately(lhs.time, rhs);
        }

        public static bool operator ==(float lhs, TimeContent rhs)
        {
            return Mathf.Approximately(lhs, rhs.time);
        }

        public static bool operator !=(float lhs, TimeContent rhs)
        {
            return !Mathf.Approximately(lhs, rhs.time);
        }

        public static bool operator <(float lhs, TimeContent rhs)
        {
            return !Mathf.Approximately(lhs, rhs.time) && lhs < rhs.time;
        }

        public static bool operator >(float lhs, TimeContent rhs)
        {
            return !Mathf.Approximately(lhs, rhs.time) && lhs > rhs.time;
        }

        public static bool operator <=(float lhs, TimeContent rhs)
        {
            return lhs < rhs.time || Mathf.Approximately(lhs, rhs.time);
        }

        public static bool operator >=(float lhs, TimeContent rhs)
        {
            return lhs > rhs.time || Mathf.Approximately(lhs, rhs.time);
        }

        /// <summary>
        /// The int overloads convert the int to float first, e.g. new TimeContent(3f) == 3 is true.
        /// </summary>
        public static bool operator ==(TimeContent lhs, int rhs)
        {
            return Mathf.Approximately(lhs.time, rhs);
        }

        public static bool operator !=(TimeContent lhs, int rhs)
        {
            return !Mathf.Approximately(lhs.time, rhs);
        }

        public static bool operator <(TimeContent lhs, int rhs)
        {
            return !Mathf.Approximately(lhs.time, rhs) && lhs.time < rhs;
        }

        public static bool operator >(TimeContent lhs, int rhs)
        {
            return !Mathf.Approximately(lhs.time, rhs) && lhs.time > rhs;
        }

        public static bool operator <=(TimeContent lhs, int rhs)
        {
            return lhs.time < rhs || Mathf.Approximately(lhs.time, rhs);
        }

        public static bool operator >=(TimeContent lhs, int rhs)
        {
            return lhs.time > rhs || Mathf.Approximately(lhs.time, rhs);
        }

        /// <summary>
        /// The mirrored int-first overloads let the number stand on the left with the same results.
        /// </summary>
        public static bool operator ==(int lhs, TimeContent rhs)
        {
            return Mathf.Approximately(lhs, rhs.time);
        }

        public static bool operator !=(int lhs, TimeContent rhs)
        {
            return !Mathf.Approximately(lhs, rhs.time);
        }

        public static bool operator <(int lhs, TimeContent rhs)
        {
            return !Mathf.Approximately(lhs, rhs.time) && lhs < rhs.time;
        }

        public static bool operator >(int lhs, TimeContent rhs)
        {
            return !Mathf.Approximately(lhs, rhs.time) && lhs > rhs.time;
        }

        public static bool operator <=(int lhs, TimeContent rhs)
        {
            return lhs < rhs.time || Mathf.Approximately(lhs, rhs.time);
        }

        public static bool operator >=(int lhs, TimeContent rhs)
        {
            return lhs > rhs.time || Mathf.Approximately(lhs, rhs.time);
        }
    }
}
