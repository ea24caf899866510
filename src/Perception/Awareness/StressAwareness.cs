/*
 * Loads the consciousness with bursts of sight stimuli whose source is this object's own
 * transform. On enable it starts a coroutine that waits ten seconds, then loops without end
 * through add, refresh and remove, waiting waitTime seconds after each step. Each step repeats its
 * call as many times as the integer value of level.
 */
using System.Collections;
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Awareness
{
    public class StressAwareness : AwarenessBase
    {
        public StressLevel level = StressLevel.LOW;
        public float waitTime = 1f;

        void OnEnable()
        {
            StartCoroutine(Stress());
        }

        IEnumerator Stress()
        {
            yield return new WaitForSeconds(10f);

            while (true)
            {

                StressAdd();
                // waitTime is read at every wait, so changing it while running affects the next
                // pause.
                yield return new WaitForSeconds(waitTime);

                StressRefresh();
                yield return new WaitForSeconds(waitTime);

                StressRemove();
                yield return new WaitForSeconds(waitTime);

            }
        }

        private void StressRemove()
        {
            Debug.Log("STRESS: REMOVE");

            // The remove step runs the same number of times as the add step, so one cycle takes
            // out as many source-matched sight stimuli as it put in.
            for (int i = 0; i < (int)level; i++)
            {
                consciousness.RemoveStimulusBySource(StimulusBase.Type.Sight, this.transform);
            }
        }

        private void StressRefresh()
        {
            Debug.Log("STRESS: REFRESH");
            if(this != null && this.transform != null)
                for (int i = 0; i < (int)level; i++)
                {
                    consciousness.RefreshStimulus(new SightStimulus(this.transform, this));
                }
        }

        private void StressAdd()
        {
            Debug.Log("STRESS: ADD");
            if (this != null && this.transform != null)
                for (int i = 0; i < (int)level; i++)
                {
                    consciousness.AddStimulus(new SightStimulus(this.transform, this));
                }
        }

        /// <summary>
        /// The values are repeat counts. With LOW, each of add, refresh and remove runs 1000 times
        /// per cycle; with HIGH it runs 100000 times.
        /// </summary>
        public enum StressLevel
        {
            LOW = 1000,
            MEDIUM = 10000,
            HIGH = 100000,
        }
    }
}
