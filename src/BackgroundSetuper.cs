/*
 * Sets a scene's background when the component starts, in edit mode as well as play mode. It finds
 * the chapter whose levels list the loaded scene. For chapter index 0 it applies a color set
 * chosen by how far the player has progressed. For any other chapter it loads that chapter's
 * background sprite from Resources.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class BackgroundSetuper : MonoBehaviour
{
	public Image background;

	public LevelColors[] colors = new LevelColors[] { };
	public int[] onChapters = new int[] { };

	public void Start ()
	{
		var level = Utils.LoadedSceneName();		
		if( level != "story scene")
		{
			var chapter = ScriptableObjectSingleton<ChaptersData>.Instance.Chapters.FirstOrDefault( ch => ch.levels.Any(l=>l.sceneName == level));
			if(chapter != null){
				if(chapter.index == 0)
				{		
					if(Application.isPlaying)
					{
						int ind = Chapter.GetLastOpenedChapterIndex();						
						// Scans from the end so the highest threshold the last opened chapter
						// reaches wins, e.g. onChapters {0, 3, 6} with index 4 picks colors[1];
						// colors is indexed in step with onChapters.
						for(int i=onChapters.Length - 1; i >= 0; i--)
						{
							if(ind >= onChapters[i])
							{								
								colors[i].UpdateColors();
								return;
							}
						}						
					}
				}
				else
				{
					string path = chapter.backgroundPath;
					var sprite = Resources.Load<Sprite>(path);
					if(sprite)
					{
						background.sprite = sprite;
					}
					else
					{
						Debug.LogError("bg not loaded: " + path + "; " + Utils.LoadedSceneName());
					}
				}
			}
		}
	}
}
