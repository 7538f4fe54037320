// Stand-ins for the engine assets the player uses: MaterialUI (toasts, dialogs, icons), UMP (UniversalMediaPlayer)
// and OneP (InfinityScrollView, SingletonMono). Only the members the scripts call; each prints what a person sees.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MaterialUI
{
    public enum MaterialIconEnum
    {
        EXIT_TO_APP,
        QUESTION_ANSWER,
        MOVIE
    }

    public class ImageData
    {
    }

    public static class MaterialIconHelper
    {
        /// <summary>
        /// Returns an empty ImageData for every icon, where MaterialUI returns the icon's glyph
        /// data.
        /// </summary>
        public static ImageData GetIcon(MaterialIconEnum icon)
        {
            return new ImageData();
        }
    }

    public static class ToastManager
    {
        public static void Show(string content, float duration, Color panelColor, Color textColor, int fontSize, Transform parent = null)
        {
            // Duration, colours, font size and parent are ignored and the text is only printed,
            // where MaterialUI shows a panel on screen for that duration.
            Application.Output?.Invoke("[toast] " + content);
        }
    }

    /// <summary>An open alert; its two buttons close it and run their action.</summary>
    public class DialogAlert : MonoBehaviour
    {
        internal Action onAffirmative, onDismissive;

        public void AffirmativeButtonClicked()
        {
            Destroy(gameObject);
            onAffirmative?.Invoke();
        }

        public void DismissiveButtonClicked()
        {
            Destroy(gameObject);
            onDismissive?.Invoke();
        }
    }

    public static class DialogManager
    {
        public static DialogAlert ShowAlert(string bodyText, Action onAffirmativeButtonClicked, string affirmativeButtonText, string titleText, ImageData icon, Action onDismissiveButtonClicked, string dismissiveButtonText)
        {
            Application.Output?.Invoke("[dialog] " + titleText + ": " + bodyText + " [" + affirmativeButtonText + "/" + dismissiveButtonText + "]");
            DialogAlert alert = new GameObject("DialogAlert").AddComponent<DialogAlert>();
            alert.onAffirmative = onAffirmativeButtonClicked;
            alert.onDismissive = onDismissiveButtonClicked;
            return alert;
        }
    }
}

namespace UMP
{
    /// <summary>The video player: keeps the media's path, position in milliseconds and whether it plays.</summary>
    public class UniversalMediaPlayer : MonoBehaviour
    {
        private string path = "";
        private long time;
        private bool opened;

        public bool IsPlaying { get; private set; }

        public string Path
        {
            get { return path; }
            set
            {
                path = value;
                time = 0;
                opened = false;
                IsPlaying = false;
            }
        }

        public long Time
        {
            get { return time; }
            set
            {
                time = Math.Max(0, value);
                Print();
            }
        }

        public void Play()
        {
            opened = true;
            IsPlaying = true;
            Print();
        }

        public void Pause()
        {
            IsPlaying = false;
            Print();
        }

        private void Print()
        {
            if (opened)
            {
                Application.Output?.Invoke("[player] " + path + " at " + time + (IsPlaying ? " playing" : " paused"));
            }
        }
    }
}

namespace OneP.InfinityScrollView
{
    public class InfinityBaseItem : MonoBehaviour
    {
        public int Index;

        public virtual void Reload(InfinityScrollView _infinity, int _index)
        {
            Index = _index;
        }
    }

    /// <summary>A scroll view of rows made from itemPrefab; every row is made and reloaded at once.</summary>
    public class InfinityScrollView : MonoBehaviour
    {
        public GameObject itemPrefab;
        private readonly List<InfinityBaseItem> items = new List<InfinityBaseItem>();

        public void Setup(int rows)
        {
            foreach (InfinityBaseItem item in items)
            {
                Destroy(item.gameObject);
            }
            items.Clear();
            for (int i = 0; i < rows; i++)
            {
                InfinityBaseItem item = Instantiate(itemPrefab, transform).GetComponent<InfinityBaseItem>();
                item.name = itemPrefab.name + i;
                item.gameObject.SetActive(true);
                item.Reload(this, i);
                items.Add(item);
            }
        }
    }
}

namespace OneP.Samples
{
    public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
                return instance;
            }
        }
    }
}
