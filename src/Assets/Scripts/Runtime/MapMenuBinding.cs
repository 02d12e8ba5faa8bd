/*
 * Holds the chapter and level selection panels set in the Inspector and builds their runtime
 * lookups lazily. InitializeChapters finds the Completed and Lock children of each chapter button.
 * InitializeButtons instantiates the level buttons into the scroll view. Both return early once
 * their arrays exist, so repeated calls do nothing.
 */
using System;
using Assets.Scripts.Model;
using UnityEngine;

namespace Assets.Scripts.Runtime
{
    [Serializable]
    public class MapMenuBinding
    {
        public GameObject PanelChapter;
        public GameObject[] ButtonSelectChapter;
        public GameObject ButtonChapterPlay;
        public GameObject ButtonChapterBack;

        public GameObject PanelLevel;
        public UIScrollView ScrollView;
        public UICenterOnChild CenterOnChild;
        public GameObject ButtonLevelPlay;
        public GameObject ButtonLevelBack;
        public GameObject ButtonLevelPrefab;
        public float ButtonLevelTop;
        public Vector2 ButtonLevelOffset;

        [NonSerialized]
        [HideInInspector]
        public GameObject[] ChapterCompleted;
        [NonSerialized]
        [HideInInspector]
        public GameObject[] ChapterLocked;
        [NonSerialized]
        [HideInInspector]
        public MapButtonBinding[] Buttons;

        public void HideAll()
        {
            PanelChapter.SetActive(false);
            PanelLevel.SetActive(false);
        }

        public void InitializeChapters()
        {
            if (ChapterCompleted != null)
                return;
            // Both arrays are indexed like ButtonSelectChapter; a chapter without a matching child
            // keeps a null entry.
            ChapterLocked = new GameObject[ButtonSelectChapter.Length];
            ChapterCompleted = new GameObject[ButtonSelectChapter.Length];
            for (var index = 0; index < ChapterCompleted.Length; index++)
            {
                var chapter = ButtonSelectChapter[index].transform;
                for (var j = 0; j < chapter.childCount; j++)
                {
                    var child = chapter.GetChild(j);
                    if (child.name == "Completed")
                        ChapterCompleted[index] = child.gameObject;
                    else if (child.name == "Lock")
                        ChapterLocked[index] = child.gameObject;
                }
            }
        }

        public void InitializeButtons()
        {
            if (Buttons != null)
                return;

            Buttons = new MapButtonBinding[Constants.LevelsPerChapter];
            var top = ButtonLevelTop;
            var i = 0;
            while (i < Buttons.Length)
            {
                for (var j = 0; j < 3 && i + j < Buttons.Length + 1; j++)
                {
                    var go = (GameObject) UnityEngine.Object.Instantiate(ButtonLevelPrefab);
                    go.transform.parent = ScrollView.transform;
                    go.transform.localScale = Vector3.one;
                    // Columns j = 0, 1, 2 place the button at -x, 0 and +x around the center,
                    // where x is ButtonLevelOffset.x; with x = 100 that gives -100, 0, 100.
                    go.transform.localPosition = new Vector3((j - 1) * ButtonLevelOffset.x, top);
                    // Pointing the button's UIDragScrollView at the shared scroll view lets a drag
                    // that starts on a button scroll the list.
                    go.GetComponentInChildren<UIDragScrollView>().scrollView = ScrollView;
                    Buttons[i++] = new MapButtonBinding(go);
                }
                // Each finished row moves down by ButtonLevelOffset.y. With a top of 0 and y =
                // 120, the rows sit at 0, -120, -240.
                top -= ButtonLevelOffset.y;
            }
        }
    }
}
