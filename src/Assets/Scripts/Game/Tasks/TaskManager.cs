using System.Collections.Generic;
using UnityEngine;

public class TaskManager : MonoBehaviour {

	private List<ITask> _tasks = new List<ITask>();
	private List<int> _orders = new List<int>();
	private ITask _currentTask;

	public void AddTask(ITask task, int order) {
		int index = 0;
		while(index < _orders.Count && _orders[index] <= order) {
			index++;
		}
		_tasks.Insert(index, task);
		_orders.Insert(index, order);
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
		_currentTask = _tasks[0];
		_tasks.RemoveAt(0);
		_orders.RemoveAt(0);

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
		foreach(ITask rest in _tasks) {
			Destroy(rest as MonoBehaviour);
		}
		_tasks.Clear();
		_orders.Clear();
		_currentTask = null;
	}
}
