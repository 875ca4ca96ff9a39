using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

#if UNITY_5
using UnityEngine.SceneManagement;
using Application = EndlessEngine.Application;
#endif

public class MainSceneController : ExtendedBehaviour
{
    public Transform initialPoint, levelNumbersModel;
    public List<EventSequence> doors = new List<EventSequence>();
	
    public float robotExitDelay = 2f,
                 newDoorOpenDelay = 1f,
                 worldPartsAnimationDelay = 0.5f;
    
    public List<EventConditionData> worldPartsConditions = new List<EventConditionData>();
    public List<PlatformConditionData> eventsConditions = new List<PlatformConditionData>();

    public Range delayRange = new Range(0f, 1f);
    public Range platformsDelayRange = new Range(3f, 4f);
	
    public ScriptableEvent lift1, lift2, platform;
    public int[] platformDoors;

    private Walker robot;
    private CameraNextPoint cameraAnimator;
    public float cameraAnimationDelay = 1f;

    private static Ref<int> ExitFromDoor;

    private int currDoorIndex = -1;
    public bool setupWalker = true;
    void Awake()
    {
	    ExitFromDoor = PlayerPrefsX.SaveableInt("ExitFromDoor", 1, true);
	    cameraAnimator = this.GetOrAddComponent<CameraNextPoint>();
	    Singleton<GameController>.Instance.OnInitFinished += init;
    }

    private void init()
    {
	    init_internal();
    }

    private void init_internal(bool debug = false)
    {
	    if (!debug)
	    {
		    Singleton<GetFullVersionWindowController>.Instance.OnSetOpenedEvent += fullVersionWindowStateChanged;
		    Products.FullVersionAvailable.Changed += fullVersionAvailableStateChanged;
	    }

	    var lastPlayedChapter = Chapter.GetLastPlayedChapterIndex();

	    if (lastPlayedChapter != null)
		    ExitFromDoor.Value = lastPlayedChapter.Value;

	    var exitFromDoor = ExitFromDoor.Value;
	    
	    Task.DoDelayed(worldPartsAnimationDelay, () =>
	    {
		    worldPartsConditions.ForEachX(wc =>
		    {
			    Task.DoDelayed(delayRange.Random(), () => wc.Event.Completed = false);
		    });

		    eventsConditions.ForEachX(ec =>
		    {
			    var e = ec.Event;
			    e.Completed = ec.SpecificDoors.Contains(exitFromDoor);
			    e.FastForward();
			    var activator = e.transform.parent.GetComponent<ScriptableEvent>();
			    
			    if (activator)
				    Task.DoDelayed(platformsDelayRange.Random(), () =>
				    {
						activator.Completed = !Chapter.IsOpened(ec.AfterChapter + 1);
				    });
			    else
			    {
				    Debug.LogError("no activator!");
			    }
		    });
	    });
	    
	    var lastChapterIndex = Chapter.Chapters.LastIndexOrZero();
	    cameraAnimator.overrideIndex = exitFromDoor == lastChapterIndex ? 1 : 0;
	    
	    Task.DoDelayed(cameraAnimationDelay, () => { cameraAnimator.Execute(this); });
	    
	    var hasNewlyOpened = Chapter.NewlyOpened.InRange(1, lastChapterIndex);

	    for (var i = 1; i < doors.Count; i++)
	    {
		    var door = doors[i];

		    Action<bool> openDoor = b => door.Completed = b;
		    
		    if (i == Chapter.NewlyOpened)
		    {
			    Chapter.NewlyOpened = 0;
			    
				Task.DoDelayed(robotExitDelay + newDoorOpenDelay, () => { openDoor(true); });
		    }
		    else
		    {
			    openDoor(i == exitFromDoor || Chapter.IsOpened(i) && !hasNewlyOpened);
				door.FastForward();
		    }
	    }
	    if(setupWalker)
	    {
		    robot = Singleton<GameController>.Instance.Walkers.First(w => w.WalkerType == WalkerType.Robot);
		    
		    Task.DoDelayed(robotExitDelay, () =>
			    {
				    if (doors.IndexIsInRange(exitFromDoor))
				    {
					    var door = doors[exitFromDoor];
					    var walkOutEvent = getWalkOutEvent(door);
					    if (walkOutEvent)
						    walkOutEvent.eventEnabled = hasNewlyOpened;

					    var navPoint = door.GetComponentInChildren<NavPoint>();

					    if (robot.currPoint != navPoint)
						    robot.SetAtPointInstantly(navPoint);
				    }
				    else
				    {
					    Debug.LogError("exitFromChapter index is out of range! " + exitFromDoor);
				    }
			    }
		    );
	    }
    }

    protected void OnDestroy()
    {
		Products.FullVersionAvailable.Changed -= fullVersionAvailableStateChanged;
    }

    public void WalkIntoDoor(int chapterIndex)
    {
	    if (!Products.GetFullVersionAvailable() && chapterIndex > Chapter.LastAvailableChapterIndex())
	    {
		    currDoorIndex = chapterIndex;
	    	WindowController<GetFullVersionWindowController>.Open();
	    }
	    else
	    {
		    Chapter.Start(chapterIndex);
	    }
    }

    private void fullVersionAvailableStateChanged(bool available)
    {
	    if (available && currDoorIndex >= 0)
		    Task.WaitForCondition(() => !WindowController<ModalWindowController>.IsActive(), () => Chapter.Start(currDoorIndex));
    }

    private void fullVersionWindowStateChanged(bool opened)
    {
	    if (!opened && !Products.GetFullVersionAvailable() && currDoorIndex >= 0)
	    {
		    var door = doors[currDoorIndex];
		    robot.SetAtPointInstantly(initialPoint);
		    door.Completed = true;

		    Task.WaitForCondition(() => !door.IsRunning,
			    () =>
			    {
				    robot.SetAtPointInstantly(door.transform);
			    });
		    
		    currDoorIndex = -1;
	    }
    }

    private static EventSequence getWalkOutEvent(EventSequence door)
    {
	    EventSequence es = null;
	    if(door.NotNull())
	    {
		    var tr = door.transform.GetChild("ON WALK OUT");
		    if (tr.NotNull())
			    es = tr.GetComponent<EventSequence>();
	    }

	    if(!es)
		    door.Log("walk out event not found");

	    return es;
    }
}
