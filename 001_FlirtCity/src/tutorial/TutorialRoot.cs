/*
 * Tutorial guide view that creates a message window and a hole overlay and switches cameras and
 * scene input into tutorial mode. Each step's CommandViewData decides whether the camera list is
 * refreshed and whether the window or hole is shown, and widget steps are forwarded to the camera
 * manager. Deactivate undoes the scene-load subscription, the double-press flag and the camera
 * state, so it must only follow Activate.
 */
using guidance;


using UnityEngine;

using tracking;

namespace tutorial {
    public class TutorialRoot : GuideView {
        private const float FADE_HOLE_MULT = 2.0f;

        public NGUIUtilScalableUIRoot Root;
        public TutorialMessageWindow WindowPrefab;
        public TutorialHole HolePrefab;

        private CamerasManager m_CamManager;
        private TutorialMessageWindow m_Window;
        private TutorialHole        m_Hole;

        private CommandViewData data {
            get { return getData<CommandViewData>(); }
        }

        public override void Activate() {
            m_Window = addComponent(WindowPrefab);
            m_Hole = addComponent(HolePrefab);

            // The area is twice the root's manual size, centred on the origin, with x and y at its
            // top-left corner: a 1280x720 root gives a 2560x1440 area at x -1280, y 720.
            var area = new Rect(0, 0, Root.manualWidth, Root.manualHeight);
            area.width *= FADE_HOLE_MULT;
            area.height *= FADE_HOLE_MULT;
            area.x = -area.width * 0.5f;
            area.y = area.height * 0.5f;
            m_Hole.SetArea(area);

            m_CamManager = new CamerasManager(ViewCamera.uiCamera);
            m_CamManager.OnTutorialStart();
            SceneBehavior.dontWaitForDoublePress = true;

            // Cameras from a newly loaded scene are picked up by refreshing the list on every
            // load.
            Singleton<SceneTeleporter>.instance.OnSceneLoaded += OnSceneLoaded;

            base.Activate();
        }

        public override void Deactivate() {
            // Unsubscribe before m_CamManager is cleared, or a later scene load would call
            // UpdateCamerasList on null.
            Singleton<SceneTeleporter>.instance.OnSceneLoaded -= OnSceneLoaded;

            SceneBehavior.dontWaitForDoublePress = false;
            m_CamManager.OnTutorialComplete();
            m_CamManager = null;

            base.Deactivate();
        }

        protected override void startStep(bool animate) {
            base.startStep(animate);

            if (data.updateCameras) {
                m_CamManager.UpdateCamerasList();
            }

            if (data.messageData != null) {
                showWindow();
            }

            if (data.holeData != null) {
                showHole();
            }
        }

        protected override void startWidgetStep() {
            base.startWidgetStep();
            m_CamManager.StartWidgetStep(data.allWidgets);
        }

        protected override void finishWidgetStep() {
            base.finishWidgetStep();
            m_CamManager.FinishWidgetStep();
        }

        private void OnSceneLoaded() {
            m_CamManager.UpdateCamerasList();
        }

        private void showWindow() {
            m_Window.gameObject.SetActive(true);
            // The last argument tells the window whether a hole is shown in the same step.
            m_Window.SetData(data.messageData, data.isWidgetStep, data.holeData != null);
        }

        private void showHole() {
            m_Hole.gameObject.SetActive(true);
            m_Hole.Highlight(data.holeData);
        }
    }
}
