/*
 * Records or replays a sequence of cassette moves as a tutorial. Once the game controller finishes
 * initialising, record mode appends a new move list to the shared tutorial data and fills it from
 * each Cassette step. Replay mode takes the last stored list, advances currIndex on a matching
 * step or steps it back otherwise, and restarts a delayed coroutine that places the drag attractor
 * at the expected move's face.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

using TouchScript.Behaviors;


//attach to cassette object
public class CassetteTutorialController : MonoBehaviour {

    public bool record;
    public Transform dragAttractorHolder;
	public ScriptableEvent dragAttractor;
    public float delay = 2;
    public float dist = 4;
    public int currIndex = 0;
    public bool average = true;

    List<CassetteMove> moves;
    Task waitAndShowTutor;
    Cassette cas;

    void Awake(){
        
        Singleton<GameController>.Instance.OnInitFinished += delegate {
                var cmList = ScriptableObjectSingleton<CassetteTutorialData>.Instance.CassetteMovesList;
                if(record){
                    var newRec = new CassetteMoves();
                    cmList.Add(newRec);
                    moves = newRec.Moves;
                }else{
                    moves = cmList.Last().Moves;
                    showTutor();
                }

                cas = GetComponent<Cassette>();
                cas.OnStep += delegate (CassetteMove move) {
                    if(record){
                        moves.Add(move);
                    }else {
                        // Past the last recorded move the range check fails, so every further step
                        // counts as a mismatch.
                        if(moves.IndexIsInRange(currIndex) && moves[currIndex].SameTo(move)){
                            currIndex += 1;
                        }else{
                            // Any move that does not match the expected one steps the hint index
                            // back by one, to no less than the first move.
                            currIndex = Mathf.Max(0, currIndex - 1);
                        }
                        showTutor();
                    }
                };
        };
    }

    void showTutor(){
        // Cancels any pending hint, so each step restarts the delay instead of stacking
        // coroutines.
        waitAndShowTutor.StopIfRunning();
        waitAndShowTutor = new Task(waitAndShowTutorCor(), false, true);
    }

    IEnumerator waitAndShowTutorCor() {
        dragAttractor.Completed = false;
        yield return new WaitForSeconds(delay);
        while(!GameController.inputEnabled){
            yield return null;
        }
        if(moves.IndexIsInRange(currIndex)){
            var currMove = moves[currIndex];
            var pos = transform.position;
            if(average){
                Vector3[] positions = new Vector3[]{};
                // Retries each frame until at least one cassette point has a normal co-directional
                // with the move's normal, so the average is taken over a non-empty set.
                while(positions.Length == 0){
                    positions = cas.allNPs.Where(np => Math3d.CoDirectional(np.Normal, currMove.normal)).Select(p => p.Position).ToArray();
                    yield return null;
                }
                pos = Math3d.Average(positions);
            }
            // Moves the holder dist units from the face toward the camera; with dist 4 it sits 4
            // units nearer along the view axis, facing moveDir with the normal as up.
            dragAttractorHolder.position = pos - Camera.main.transform.forward*dist;
            dragAttractorHolder.rotation = Quaternion.LookRotation(currMove.moveDir, currMove.normal);
            dragAttractor.Completed = true;
        }
    }
}
