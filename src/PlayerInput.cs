/*
 * Turns the first touch into a left or right input each frame while play is active and not paused,
 * and sends OnPlayerInputKey for as long as the touch is held. Tutorial state events set block
 * flags that silence one or both sides of the screen.
 */
using UnityEngine;
using static Tutorial;

public sealed class PlayerInput : MonoBehaviour 
{
    /// <summary>
    /// A blocked side produces no input at all, not the opposite direction.
    /// </summary>
    private bool blockLeft;
    private bool blockRight;
    private bool inputLeft;
    private bool inputRight;
    private float inputBeganT;
    /// <summary>
    /// Seconds after touch-down before a stationary touch counts.
    /// </summary>
    private float deltaSensitive;

    #region Unity
    private void OnEnable()
    {
        // Subscribed on enable and removed on disable, so a disabled component gets no tutorial
        // events.
        addListeners();
    }

    private void OnDisable()
    {
        removeListeners();
    }

    private void addListeners()
    {
        EventManager.StartTutorialState += startTutorialStateHandler;
    }

    private void removeListeners()
    {
        EventManager.StartTutorialState -= startTutorialStateHandler;
    }
    #endregion Unity

    #region Tutorial
    private void startTutorialStateHandler(object sender, StartTutorialStateEventArgs e)
    {
        switch (e.State)
        {
            case TutorialState.BlockInput:
                blockLeft = true;
                blockRight = true;
                break;
                
            case TutorialState.WaitInputLeft:
                blockLeft = false;
                blockRight = true;
                break;
      
            case TutorialState.WaitInputRight:
                blockLeft = true;
                blockRight = false;
                break;
                
            case TutorialState.WaitInputLeftOrRight:
                blockLeft = false;
                blockRight = false;
                break;

            case TutorialState.FreeInput:
                blockLeft = false;
                blockRight = false;
                break;

            // Any other state frees both sides.
            default:
                blockLeft = false;
                blockRight = false;
                break;
        }
    }
    #endregion Tutorial
    
    #region Update
    private void Update()
    {
        if (GameplayData.Playing && !GameplayData.Pause)
        {
            updateInput();
            // Input is read and sent in the same frame, so a held touch sends one event per frame.
            onPlayerInput();
        }
    }
    #endregion Update

    #region Input
    private void updateInput()
    {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    inputBeganT = Time.time;
                }

                // A touch counts on the frame it begins, while it moves, and while stationary once
                // held longer than deltaSensitive. Ended or cancelled touches clear the input.
                if (Input.GetTouch(0).phase == TouchPhase.Began ||
                    (Input.GetTouch(0).phase == TouchPhase.Stationary && Time.time - inputBeganT > deltaSensitive) ||
                    Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    // Half the width uses integer division; with a width of 1080, a touch at x =
                    // 540 counts as left.
                    if (Input.GetTouch(0).position.x <= Screen.width / 2)
                    {
                        if (blockLeft)
                        {
                            inputLeft = false;
                            inputRight = false;
                        }
                        else
                        {
                            inputLeft = true;
                            inputRight = false;
                        }
                    }
                    else
                    {
                        if (blockRight)
                        {
                            inputLeft = false;
                            inputRight = false;
                        }
                        else
                        {
                            inputLeft = false;
                            inputRight = true;
                        }
                    }
                }
                else
                {
                    inputLeft = false;
                    inputRight = false;
                }
            }
            else
            {
                inputLeft = false;
                inputRight = false;
            }
    }

    private void onPlayerInput()
    {
        // Left wins if both flags are set, though updateInput never sets both.
        if (inputLeft)
        {
            EventManager.OnPlayerInputKey(InputAction.Left);
        }
        else if (inputRight)
        {
            EventManager.OnPlayerInputKey(InputAction.Right);
        }
    }
    #endregion Input
}
