/*
 * Spins the wheel on the selection screen while play is off, at 20 degrees a frame by default.
 * After SelectToPlay the speed ramps up, and EndRace or re-enabling resets it.
 */
using UnityEngine;

public class WheelSelection : MonoBehaviour 
{
    private bool selectionSprint;
    private float selectionSpeed;
    private float selectionSpeedDefault = 20;

    #region Unity
    private void OnEnable()
    {
        initSelection();

        addEventListeners();
    }

    private void OnDisable()
    {
        removeEventListeners();
    }

    private void addEventListeners()
    {
        EventManager.SelectToPlay += selectToPlayHandler;
        EventManager.EndRace += endRunningHandler;
    }

    private void removeEventListeners()
    {
        EventManager.SelectToPlay -= selectToPlayHandler;
        EventManager.EndRace -= endRunningHandler;
    }
    #endregion Unity

    #region Init
    private void initSelection()
    {
        selectionSprint = false;
        selectionSpeed = selectionSpeedDefault;
    }
    #endregion Init

    #region Selection
    private void selectToPlayHandler(object sender, SelectToPlayEventArgs e)
    {
        selectionSprint = true;
    }
    #endregion Selection

    #region Race
    private void endRunningHandler(object sender, System.EventArgs e)
    {
        initSelection();
    }
    #endregion Race

    #region Update
    private void Update()
    {
        if (!GameplayData.Playing)
        {
            updateSelectionSpeed();

            // The rotation is applied per frame, not per second, so the spin rate follows the
            // frame rate.
            transform.RotateAround(transform.position, transform.right, selectionSpeed);
        }
    }

    private void updateSelectionSpeed()
    {
        if (selectionSprint)
        {
            // Adds 0.1 a frame until the speed reaches 25, then holds it there; going from 20 to
            // 25 takes about 50 frames.
            if (selectionSpeed < selectionSpeedDefault + 5)
            {
                selectionSpeed += 0.1f;
            }
        }
    }
    #endregion Update
}
