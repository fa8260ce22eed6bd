/*
 * Switches the city energy sign between two looks based on the user's energy. At zero or below,
 * the animation stops and the grey sign replaces the coloured one. Otherwise the "CityShowEnergy"
 * animation starts if it is not already playing, and the coloured sign is shown. UpdateEnergySign
 * keeps no state of its own, so it can be called again and again, for example every frame.
 */
using UnityEngine;
using SimpleJSON;
using RalviTraUtils;

namespace FlirtCity.City {
    public class EnergySignController {

        private User mUserInstance;
        private GameObject mColouredEnergySignForShow;
        private GameObject mGreyEnergySign;
        private Animation mEnergySignAnimation;

        public EnergySignController(User userInstance, GameObject colouredEnergySignForShow, GameObject greyEnergySign, Animation energySignAnimation) {

            mUserInstance = userInstance;
            mColouredEnergySignForShow = colouredEnergySignForShow;
            mGreyEnergySign = greyEnergySign;
            mEnergySignAnimation = energySignAnimation;
        }

        public void UpdateEnergySign() {

            bool noEnergy = mUserInstance.energy <= 0;

            if(noEnergy) {
                StopAnimation();
                ShowGreyLightning();

            } else {
                StartAnimation();
                ShowColourfulLightning();
            }
        }

        private void StopAnimation() {
            mEnergySignAnimation.Stop();
        }

        private void StartAnimation() {
            // Checking IsPlaying first stops repeated calls from restarting the clip from its
            // first frame.
            if (! mEnergySignAnimation.IsPlaying("CityShowEnergy")) {
                mEnergySignAnimation.Play("CityShowEnergy");
            }
        }

        private void ShowGreyLightning() {
            mGreyEnergySign.SetActive(true);
            mColouredEnergySignForShow.SetActive(false);
        }

        private void ShowColourfulLightning() {
            mGreyEnergySign.SetActive(false);
            mColouredEnergySignForShow.SetActive(true);
        }

    }
}
