/*
 * Once the GameController reports that init has finished, the plate stays active only if its
 * chapter is opened, and it fires its attractor event when that chapter is the last opened one.
 */
using UnityEngine;

public class ChapterPlate : MonoBehaviour
{

    public MeshFilter numberMF;
    public int chapterindex;
    public ScriptableEvent attractor;

    void Awake()
    {
        Singleton<GameController>.Instance.OnInitFinished += () =>
        {
            gameObject.SetActive(Chapter.IsOpened(chapterindex));
            if(Chapter.GetLastOpenedChapterIndex() == chapterindex)
            {
                attractor.Execute(this);                    
            }
        };
    }
}
