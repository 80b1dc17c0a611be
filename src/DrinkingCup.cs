/*
 * Fills a cup with an animated juice sprite sequence. ChangeStage picks the Juice entry whose type
 * matches the poured drink and copies its first four stage sprites into the FoodElement.
 * FillThisCup then steps through them. Releasing the cup while the FoodElement's state is at or
 * below zero marks it empty and resets the fill counter so it can be filled again.
 */
using UnityEngine;

namespace Zalmera
{
    public class DrinkingCup : MonoBehaviour
    {
        public Juice[] drinkType;
        public int currentFillStage { get; set; }
        public MixerCup.drinkTypes currentType { get; set; }


        FoodElement fe;
        PickController pc;

        public bool isFilled;
        private int typeArrayPos;

        void Start()
        {
            fe = GetComponent<FoodElement>();
            pc = GetComponent<PickController>();

            pc.OnMouseUp += HandleMouseUp;
            currentFillStage = 0;
        }

        public void ChangeStage(MixerCup.drinkTypes type)
        {
            currentType = type;
            isFilled = true;

            // With duplicate types the last match wins; with no match typeArrayPos keeps its
            // previous value, which starts at 0.
            for (int i = 0; i < drinkType.Length; i++)
            {
                if(drinkType[i].juiceType == currentType)
                {
                    typeArrayPos = i;
                }
            }
            // Exactly four sprites are copied, so every Juice.stages array and the FoodElement's
            // foodStates need at least four entries.
            fe.currentState = 0;
            fe.foodStates[0] = drinkType[typeArrayPos].stages[0];
            fe.foodStates[1] = drinkType[typeArrayPos].stages[1];
            fe.foodStates[2] = drinkType[typeArrayPos].stages[2];
            fe.foodStates[3] = drinkType[typeArrayPos].stages[3];
            FillThisCup();
        }

        private void FillThisCup()
        {
            // Reschedules itself by name every 0.05 s until the counter reaches the stage count;
            // with 4 stages it sets stages 0 to 3 at 0, 0.05, 0.10 and 0.15 s, and the call at
            // 0.20 s stops.
            if (currentFillStage < drinkType[typeArrayPos].stages.Length)
            {
                fe.SetStageto(currentFillStage);
                currentFillStage++;
                Invoke("FillThisCup", 0.05f);
            }
        }
        private void HandleMouseUp()
        {
            if (fe.currentState <= 0)
            {
                isFilled = false;
                currentFillStage = 0;
            }
        }

        [System.Serializable]
        public class Juice
        {
            public MixerCup.drinkTypes juiceType ;
            public Sprite[] stages;
        }
    }
}
