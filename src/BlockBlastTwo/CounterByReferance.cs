/*
 * Holds an int counter in a reference type so holders share one count; IsFinish is true at zero or
 * below.
 */
using UnityEngine;
using UnityEngine.UI;
using MatchThreeTwo;

namespace BlockBlastTwo
{
    public class CounterByReferance
    {
        public int counter;

        public CounterByReferance()
        {
        }

        public bool IsFinish()
        {
            return (counter <= 0);
        }
    }

}
