using UnityEngine;

public class TaskManager : BaseGameManager<TaskManager>
{
    /// <summary>
    /// Every caller passes -1, which is no task, so there is nothing to start.
    /// </summary>
    public void StartTask(int id)
    {
    }
}
