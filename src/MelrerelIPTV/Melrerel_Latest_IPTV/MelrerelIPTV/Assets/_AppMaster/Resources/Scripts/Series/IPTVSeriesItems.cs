/*
 * Fills one row of an infinity scroll view with up to four series tiles. Reload receives the row
 * index; slot k shows TSeries[row*4+k] with its upper-cased name and cover, and hides slots past
 * the total item count. A cover comes from a PNG cache in persistentDataPath when the file exists;
 * otherwise it is downloaded and then written to that cache. Sprites made here go into posters and
 * are destroyed, with their textures, on the next Reload after pending loads are stopped, so a
 * recycled row drops its old images. The play and info buttons both store the chosen series and
 * request its info, differing only in the blnShowSeriesnfo flag they set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using OneP.InfinityScrollView;
using OneP.Samples;
using System.IO;

public class IPTVSeriesItems : InfinityBaseItem
{
    #region Inspector
    /// <summary>
    /// Placeholder shown while a cover loads, or when a series has no cover.
    /// </summary>
    public Sprite spriteDefault;

    public GameObject item1;
    public Text text1;
    public Image avatar1;


    public GameObject item2;
    public Text text2;
    public Image avatar2;


    public GameObject item3;
    public Text text3;
    public Image avatar3;


    public GameObject item4;
    public Text text4;
    public Image avatar4;
    #endregion

    private int total = 0;
    /// <summary>
    /// Sprites this row created; the row owns them and destroys them on Reload.
    /// </summary>
    private List<Sprite> posters = new List<Sprite>();

    public override void Reload(InfinityScrollView _infinity, int _index)
    {
        base.Reload(_infinity, _index);

        // Stops pending cover loads first, so a download started for the row's earlier content
        // cannot later set an image in a reused slot.
        StopAllCoroutines();
        foreach (Sprite poster in posters)
        {
            // Runtime-created sprites and textures are not freed on their own and must be
            // destroyed explicitly.
            Destroy(poster.texture);
            Destroy(poster);
        }
        posters.Clear();

        total = SingletonMono<IPTVInfinitySeries>.Instance.GetTotalItem();

        // Example: with total 10, row 2 shows items 8 and 9 and hides slots 3 and 4, since 10 and
        // 11 are not below 10. The conditions use _index, while the lookups use Index.
        if (_index * 4 < total && SingletonMono<IPTVInfinitySeries>.Instance.TSeries.Count > 0)
        {
            text1.text = SingletonMono<IPTVInfinitySeries>.Instance.TSeries[Index * 4].name.ToUpper();
            if (!string.IsNullOrEmpty(SingletonMono<IPTVInfinitySeries>.Instance.TSeries[Index * 4].cover))
            {
                StartCoroutine(GetSprite_MoviePoster(SingletonMono<IPTVInfinitySeries>.Instance.TSeries[Index * 4].cover, avatar1));
            }
            else
            {
                avatar1.sprite = spriteDefault;
            }
            item1.SetActive(true);
        }
        else
        {
            item1.SetActive(false);
        }

        if ((_index * 4) + 1 < total && SingletonMono<IPTVInfinitySeries>.Instance.TSeries.Count > 0)
        {
            text2.text = SingletonMono<IPTVInfinitySeries>.Instance.TSeries[Index * 4 + 1].name.ToUpper();
            if (!string.IsNullOrEmpty(SingletonMono<IPTVInfinitySeries>.Instance.TSeries[Index * 4 + 1].cover))
            {
                StartCoroutine(GetSprite_MoviePoster(SingletonMono<IPTVInfinitySeries>.Instance.TSeries[Index * 4 + 1].cover, avatar2));
            }
            else
            {
                avatar2.sprite = spriteDefault;
            }
            item2.SetActive(true);
        }
        else
        {
            item2.SetActive(false);
        }

        if ((_index * 4) + 2 < total && SingletonMono<IPTVInfinitySeries>.Instance.TSeries.Count > 0)
        {
            text3.text = SingletonMono<IPTVInfinitySeries>.Instance.TSeries[Index * 4 + 2].name.ToUpper();
            if (!string.IsNullOrEmpty(SingletonMono<IPTVInfinitySeries>.Instance.TSeries[Index * 4 + 2].cover))
            {
                StartCoroutine(GetSprite_MoviePoster(SingletonMono<IPTVInfinitySeries>.Instance.TSeries[Index * 4 + 2].cover, avatar3));
            }
            else
            {
                avatar3.sprite = spriteDefault;
            }
            item3.SetActive(true);
        }
        else
        {
            item3.SetActive(false);
        }

        if ((_index * 4) + 3 < total && SingletonMono<IPTVInfinitySeries>.Instance.TSeries.Count > 0)
        {
            text4.text = SingletonMono<IPTVInfinitySeries>.Instance.TSeries[Index * 4 + 3].name.ToUpper();
            if (!string.IsNullOrEmpty(SingletonMono<IPTVInfinitySeries>.Instance.TSeries[Index * 4 + 3].cover))
            {
                StartCoroutine(GetSprite_MoviePoster(SingletonMono<IPTVInfinitySeries>.Instance.TSeries[Index * 4 + 3].cover, avatar4));
            }
            else
            {
                avatar4.sprite = spriteDefault;
            }
            item4.SetActive(true);
        }
        else
        {
            item4.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the placeholder before loading, so the slot never shows a previous cover. A download
    /// with an empty body leaves the placeholder in place. Sprites use a bottom-left pivot of
    /// (0,0).
    /// </summary>
    IEnumerator GetSprite_MoviePoster(string url, Image movieimg)
    {
        movieimg.sprite = spriteDefault;
        if (!IsImageCached(url))
        {
            WWW www = new WWW(url);
            yield return www;

            if (!string.IsNullOrEmpty(www.text))
            {
                Texture2D texture = www.texture;
                movieimg.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                posters.Add(movieimg.sprite);
                movieimg.gameObject.SetActive(true);
                // SaveImageInCache has no yield before its write, so the PNG is written right away
                // when this call starts it.
                StartCoroutine(SaveImageInCache(texture, url));
                yield return new WaitForSeconds(0.0f);
            }
            www.Dispose();
            www = null;
        }
        else
        {
            // Must build the same name as ResolvePath, or cached files are never found.
            string fileName = url.Replace("/", "");
            fileName = fileName.Replace(".", "");
            fileName = fileName.Replace(":", "");
            fileName = fileName.Replace("=", "");
            fileName = fileName.Replace("?", "");
            fileName += ".png";
            byte[] bytes = File.ReadAllBytes(Application.persistentDataPath + "/" + fileName);
            // The 50x50 size is only a starting value; LoadImage resizes the texture to the
            // decoded image.
            Texture2D texture = new Texture2D(50, 50);
            texture.LoadImage(bytes);
            texture.Apply();
            movieimg.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
            posters.Add(movieimg.sprite);
            movieimg.gameObject.SetActive(true);
        }


    }
    /// <summary>
    /// Takes the cover URL, not a file name, and maps it through ResolvePath.
    /// </summary>
    bool IsImageCached(string fileName)
    {
        string FileLocation = ResolvePath(fileName);

        if (!File.Exists(FileLocation))
        {
            return false;
        }
        return true;
    }
    IEnumerator SaveImageInCache(Texture2D tex, string fileName)
    {
        byte[] bytes = tex.EncodeToPNG();

        string FilesLocation = ResolvePath(fileName);
        // Writes only when no cache file exists yet, so an existing file is never replaced.
        if (!File.Exists(FilesLocation))
        {
            FileStream stream = File.Open(FilesLocation, FileMode.OpenOrCreate);
            var binary = new BinaryWriter(stream);
            binary.Write(bytes);
            binary.Close();
            stream.Close();
            yield return new WaitForEndOfFrame();
        }

    }
    #region Code For Caching 

    private string ResolvePath(string fileName)
    {
        fileName = fileName.Replace("/", "");
        fileName = fileName.Replace(".", "");
        fileName = fileName.Replace(":", "");
        fileName = fileName.Replace("=", "");
        fileName = fileName.Replace("?", "");
        return Application.persistentDataPath + "/" + fileName + ".png";
    }
    #endregion
    #region Events

    /// <summary>
    /// Buttons 1 to 4 map to slots 0 to 3 of this row.
    /// </summary>
    public void OnPlayButtonClick1()
    {
        StartCoroutine(ShowEpisode(0));
    }
    public void OnPlayButtonClick2()
    {
        StartCoroutine(ShowEpisode(1));
    }
    public void OnPlayButtonClick3()
    {
        StartCoroutine(ShowEpisode(2));
    }
    public void OnPlayButtonClick4()
    {
        StartCoroutine(ShowEpisode(3));
    }

    /// <summary>
    /// Shows the progress bar itself and sets blnShowSeriesnfo to true before requesting the series
    /// info. The zero-second wait only gives the coroutine a yield.
    /// </summary>
    IEnumerator ShowEpisode(int itemNo)
    {
        GameController.Instance.UIControllerInstance.ProgressBar.SetActive(true);
        AvailableChannel_Stream series = SingletonMono<IPTVInfinitySeries>.Instance.TSeries[Index * 4 + itemNo];
        GameController.Instance.currentAvailableChannel_Stream = series;
        GameController.Instance.blnShowSeriesnfo = true;
        GameController.Instance.APIhandlerInstance.CallSeriesInfo(series.series_id.ToString());
        yield return new WaitForSeconds(0.0f);
    }

    public void OnInfoButtonClick1()
    {
        GameController.Instance.UIControllerInstance.ProgressBar.SetActive(true);
        StartCoroutine(ShowInfo(0));
    }
    public void OnInfoButtonClick2()
    {
        GameController.Instance.UIControllerInstance.ProgressBar.SetActive(true);
        StartCoroutine(ShowInfo(1));
    }
    public void OnInfoButtonClick3()
    {
        GameController.Instance.UIControllerInstance.ProgressBar.SetActive(true);
        StartCoroutine(ShowInfo(2));
    }
    public void OnInfoButtonClick4()
    {
        GameController.Instance.UIControllerInstance.ProgressBar.SetActive(true);
        StartCoroutine(ShowInfo(3));
    }
    IEnumerator ShowInfo(int itemNo)
    {
        // Stops this row's pending cover loads before the info request, so covers still
        // downloading keep the placeholder.
        StopAllCoroutines();
        AvailableChannel_Stream series = SingletonMono<IPTVInfinitySeries>.Instance.TSeries[Index * 4 + itemNo];
        GameController.Instance.currentAvailableChannel_Stream = series;
        // False here is the only difference from ShowEpisode; the same series info call follows.
        GameController.Instance.blnShowSeriesnfo = false;
        GameController.Instance.APIhandlerInstance.CallSeriesInfo(series.series_id.ToString());
        yield return new WaitForSeconds(0.0f);
    }

    #endregion
}
