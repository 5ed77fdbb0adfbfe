/*
 * A scroll of incubator boxes: after the base builds the boxes, PostInit numbers each one by index
 * and initializes it, then sets IsInit so the panel may start pushing ad availability through
 * ShowButtons.
 */
using System;
using UnityEngine;
using UltimateFishmaster.Utils;

namespace UltimateFishmaster.UI
{
    [Serializable]
    public class HatchersScroll : CustomVerticalScroll<IncubatorBox>
    {
        public bool IsInit { get; set; }

        protected override void PostInit()
        {
            base.PostInit();
            for (int i = 0; i < count; i++)
            {
                // Number is the box's position in the list, from 0 to count - 1.
                objectsList[i].Number = i;
                objectsList[i].Initialize();
            }
            IsInit = true;
        }

        public void ShowButtons(bool isShow)
        {
            for (int i = 0; i < count; i++)
            {
                // Each box re-evaluates its speed-up state with the new flag.
                objectsList[i].IsAvaliableAds = isShow;
                objectsList[i].UpdateSpeedUpStatus();
            }
        }
    }
}
