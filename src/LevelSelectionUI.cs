/*
 * A level map with a drag-to-scroll camera. Setup computes a layout position for every level but
 * creates only twenty buttons, and ShowButtons reassigns those twenty each frame to the levels
 * around the camera. Update turns mouse drags into camera movement and lets a release glide with
 * decaying momentum, clamping the camera to the laid-out range. The static isScrolling flag marks
 * a drag and is cleared one frame after the glide stops.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelSelectionUI : MonoBehaviour
{
    public static bool isScrolling = false;
    public GameObject levelButtonPrefab;
    public Transform wordCanvasTransform;

    public List<LevelButton> buttons = new List<LevelButton>();
    private List<Vector2> buttonPos = new List<Vector2>();

    /// <summary>
    /// Lowest layout y reached; with 0 as the top, the camera is clamped between minYButton * 0.01
    /// and 0.
    /// </summary>
    private float minYButton = 0f;
    private float startYPos = 0f;
    private int numButton = 0;
    private float rowHeight = 0;

    private Vector3 lastMousePos;
    private bool shouldResetScrolling;
    private float swipeStartTime;
    private float momentum;
    private Vector3 startMousePos;

    private bool isMomentumScrolling;

    void Start()
    {
        Setup();
    }

    public void Setup()
    {
        print(LevelManager.NumberOfLevels);
        
        float startScrollY = 0f;
        
        GameObject sampleButton = Instantiate(levelButtonPrefab, wordCanvasTransform);
        float prefabLengthx = sampleButton.GetComponent<Image>().rectTransform.rect.width;
        Destroy(sampleButton);
        for (int i = 0; i < LevelManager.NumberOfLevels; i ++)
        {
            float pos_x = -150f;
            float pos_y = 300f;
            startYPos = pos_y;
            rowHeight = prefabLengthx/1.15f;
            // Levels zigzag in groups of six, each group 4 * rowHeight below the last. Example
            // with width 115 and rowHeight 100: (-150,300), (-92.5,200), (22.5,200), (80,100),
            // (22.5,0), (-92.5,0), then the next group starts at y -100.
            int row = i/6;
            pos_y -= row * 4 * rowHeight;
            
            if(i%6 >= 1)
            {
                pos_y -= rowHeight;
                pos_x += prefabLengthx/2;
            }
            if(i%6 >= 2)
            {
                pos_x += prefabLengthx;
            }
            if(i%6 >= 3)
            {
                pos_x += prefabLengthx/2;
                pos_y -= rowHeight;
            }
            if(i%6 >= 4)
            {
                pos_y -= rowHeight;
                pos_x -= prefabLengthx/2;
            }
            if(i%6 >= 5)
            {
                pos_x -= prefabLengthx;
            }
            // Check if we reached lowest button or highest button
            if(pos_y < minYButton)
            {
                minYButton = pos_y;
            }
            // Ends as the y of the highest unlocked level's button, which is where the camera
            // opens.
            if(i+1 <= LevelManager.HighestLevel)
            {
                startScrollY = pos_y;
            }
            buttonPos.Add(new Vector2(pos_x, pos_y));
            numButton = i;
        }

        // Twenty pooled buttons pop in with a 0.05 s stagger; ShowButtons overwrites their levels
        // and positions right after.
        for (int i = 0; i < 20; i++)
        {
            LevelButton b = Instantiate(levelButtonPrefab, wordCanvasTransform).GetComponent<LevelButton>();
            b.transform.localScale = Vector3.zero;
            b.Setup(i + 1);
            buttons.Add(b);
            b.transform.DOScale(1, 0.25f).SetEase(Ease.OutQuad).SetDelay(i * 0.05f);
        }

        ShowButtons();
        Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Mathf.Clamp(startScrollY * 0.01f, minYButton * 0.01f, 0f), Camera.main.transform.position.z);
    }

    private int GetCurrCamIdx()
    {
        // Converts camera y back to a level index: layout distance below the top, in groups of 4 *
        // rowHeight, times six per group. Example: rowHeight 100 and camera y -4 gives 400 / 400 *
        // 6 = 6.
        return (int)((-1f*Camera.main.transform.position.y/0.01f)*6f/(4f*rowHeight));
    }
    private void ShowButtons()
    {
        int curr_idx = GetCurrCamIdx();
        for (int i = 0; i < buttons.Count; i++)
        {
            // buttons.Count / 3 is integer division (6 for twenty), so the window runs from five
            // levels before the camera index to fourteen after. Example: index 6 shows levels 1 to
            // 20.
            int ind = (curr_idx+i - buttons.Count / 3 +1);
            if (ind >= 1 && ind <= buttonPos.Count)
            {
                buttons[i].gameObject.SetActive(true);
                buttons[i].Setup(ind);
                buttons[i].transform.localPosition = buttonPos[ind-1];
            }
            else
            {
                buttons[i].gameObject.SetActive(false);
            }
        }
    }

    public void Back()
    {
        SoundManager.Instance.PlayClick();
        SceneManager.LoadScene("MainMenu");
    }

    // Update is called once per frame
    void Update()
    {
        if (shouldResetScrolling)
        {
            // The reset is deferred by one Update, so isScrolling stays true for a frame after the
            // glide ends.
            isScrolling = false;
            shouldResetScrolling = false;
        }
        if (Input.GetMouseButtonDown(0))
        {
            lastMousePos = Input.mousePosition;
            startMousePos = Input.mousePosition;
            swipeStartTime = Time.time;
            isMomentumScrolling = false;
        }
        if (Input.GetMouseButton(0))
        {
            // Moves under half a pixel are ignored. The camera moves against the finger's
            // world-space delta, and swipeStartTime restarts at each move, so release speed
            // reflects only the last stretch.
            if (Mathf.Abs((Input.mousePosition - lastMousePos).y) > 0.5f)
            {
                float distanceY = (Camera.main.ScreenToWorldPoint(Input.mousePosition) - Camera.main.ScreenToWorldPoint(lastMousePos)).y;
                Camera.main.transform.Translate(new Vector3(0, -1f * distanceY, 0));
                lastMousePos = Input.mousePosition;
                Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Mathf.Clamp(Camera.main.transform.position.y, minYButton * 0.01f, 0f), Camera.main.transform.position.z);

                isScrolling = true;
                swipeStartTime = Time.time;
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            momentum = (Camera.main.ScreenToWorldPoint(Input.mousePosition) - Camera.main.ScreenToWorldPoint(lastMousePos)).y;
            // A press and release in one frame has no swipe time and no distance, so no momentum.
            if (Time.time > swipeStartTime)
            {
                // Example: 0.5 world units over 0.1 s gives 0.5 / 0.1 / 50 = 0.1 units per frame;
                // the clamp caps either direction at 1.
                momentum = momentum / (Time.time - swipeStartTime) / 50f;
            }
            momentum = Mathf.Clamp(momentum, -1f, 1f);

            isMomentumScrolling = true;
        }

        if (isMomentumScrolling)
        {
            if (Mathf.Abs(momentum) < 0.05f)
            {
                isMomentumScrolling = false;
                shouldResetScrolling = true;
            }
            else
            {
                Camera.main.transform.Translate(new Vector3(0, -1f * momentum, 0));
                // Decay is per frame, not per second; from the cap of 1 it takes 59 frames to fall
                // under 0.05.
                momentum *= 0.95f;
            }
        }

        // Clamped again after the glide, so momentum also stays within the laid-out range.
        Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Mathf.Clamp(Camera.main.transform.position.y, minYButton * 0.01f, 0f), Camera.main.transform.position.z);

        ShowButtons();
    }
}
