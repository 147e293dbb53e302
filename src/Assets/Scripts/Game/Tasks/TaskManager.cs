/*
 * Runs queued tasks one at a time, lowest order first. AddTask only queues a task. StartTasks
 * starts one if none is running, each complete event pulls the next task, and a fail event drops
 * the rest of the queue.
 */
using System.Collections.Generic;
using UnityEngine;

public class TaskManager : MonoBehaviour {

	private List<KeyValuePair<int, ITask>> _tasks = new List<KeyValuePair<int, ITask>>();
	private ITask _currentTask;

	public void AddTask(ITask task, int order) {
		int index = 0;
		// The scan passes entries of equal order, so tasks with the same order run in the order
		// they were added: adding A at 2 and then B at 2 after C at 5 gives A, B, C.
		while(index < _tasks.Count && _tasks[index].Key <= order) {
			index++;
		}
		_tasks.Insert(index, new KeyValuePair<int, ITask>(order, task));
	}

	public void StartTasks() {
		if(_currentTask == null) {
			nextTask();
		}
	}

	private void nextTask() {
		if(_tasks.Count == 0) {
			_currentTask = null;
			return;
		}
		_currentTask = _tasks[0].Value;
		_tasks.RemoveAt(0);

		Debug.Log("TaskManager:: task " + _currentTask.GetType().Name);
		_currentTask.complete += taskComplete;
		_currentTask.fail += taskFail;
		_currentTask.Execute();
	}

	private void taskComplete(ITask task) {
		task.complete -= taskComplete;
		task.fail -= taskFail;
		nextTask();
	}

	// the failing task has reported the problem (ConnectionProblemEvent): the tasks after it are dropped
	private void taskFail(ITask task) {
		task.complete -= taskComplete;
		task.fail -= taskFail;
		foreach(KeyValuePair<int, ITask> rest in _tasks) {
			Destroy(rest.Value as MonoBehaviour);
		}
		_tasks.Clear();
		_currentTask = null;
	}
}
