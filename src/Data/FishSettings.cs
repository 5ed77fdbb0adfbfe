/*
 * A single row of the fishes table. It holds spawn area and distance, weight, speed and scale
 * ranges, fight and bite timings, indices and colors for appearance parts, and unlock and hatching
 * data. Check widens ranges whose min and max coincide so that the two differ. GetIncubationTime
 * converts the colon-separated incubationTimeReal string into seconds.
 */
using System;
using UnityEngine;

namespace UltimateFishmaster.Data
{
    [Serializable]
    public sealed class FishSettings : TableEntity
    {
        public string area;
        public string distance;
        public float maxWeight;
        public float minWeight;
        public float maxSpeed;
        public float minSpeed;
        public float followSpeedRatio;
        public float cost;
        public float minScale;
        public float maxScale;
        public float fightBackForceRatio;
        public float timeToEndFight;
        public int experience;
        public float prefabWeight;
        public float timeToBite;
        public int bodyType;
        public int tailType;
        public int finSideType;
        public int finUpType;
        public int eyesType;
        public int mouthType;
        public int textureType;
        public string textureColor;
        public string bodyColor;
        public string detailsColor;
        public float chance;
        public bool avalibale;
        public int incubationTime;
        public string incubationTimeReal;
        public string avaliableAfterUnlock;
        public int bonusTime;
        public int avaliableAfterLake;

        public void Check()
        {
            var epsilon = 0.001f;
            // Speed is widened only when min and max are exactly equal, while scale and weight use
            // the epsilon tolerance. Example: a speed range of 2 and 2 becomes 2 and 2.001.
            if ( Mathf.Abs( minSpeed - maxSpeed ) == 0 )
            {
                maxSpeed = minSpeed;
                maxSpeed += epsilon;
            }

            if ( Mathf.Abs( minScale - maxScale ) < epsilon )
            {
                maxScale = minScale;
                maxScale += epsilon;
            }

            if ( Mathf.Abs( minWeight - maxWeight ) < epsilon )
            {
                maxWeight = minWeight;
                maxWeight += epsilon;
            }
        }

        public int GetIncubationTime()
        {
            // Expects three colon-separated integers: "01:30:05" gives 5 + 30*60 + 1*3600 = 5405
            // seconds. A malformed number makes int.Parse throw, and fewer than three parts throw
            // an index exception.
            var splittedStr = incubationTimeReal.Split( ':' );
            var hours = int.Parse( splittedStr[0] );
            var min = int.Parse( splittedStr[1] );
            var sec = int.Parse( splittedStr[2] );

            var result = sec + min * 60 + hours * 60 * 60;
            // A negative total, such as one from a negative hour field, falls back to the numeric
            // incubationTime field.
            if ( result >= 0 )
            {
                return result;
            }

            return incubationTime;
        }
    }
}
