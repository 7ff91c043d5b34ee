using UnityEngine;

//Counts the level's tasks (each enemy killed is one)
public class GameManager : MonoBehaviour {
    public static GameManager Instance;
    public int TasksCompleted;

    void Awake() {
        Instance = this;
    }

    public void TaskComplete() {
        TasksCompleted++;
        Debug.Log("Tasks completed: " + TasksCompleted);
    }
}
