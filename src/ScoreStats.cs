/*
 * Tracks game scores and saves them as JSON through GameSaveData under the keys day7Status and
 * scoreDataList. day7Status holds seven daily entries starting on the day of the last reset, each
 * keeping that day's best score. scoreDataList holds every recorded game, newest first. On Awake,
 * InitData loads both lists and resets them when today falls outside the seven days or an earlier
 * day in the window has a zero score. SetTodayScore adds a game and raises today's best, and the
 * getters build sorted lists from the two stores.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class ScoreData {
	public int score;
	public int moves;
	public int time;
	public string date;

	public string ToString(){
		return "ScoreData date = " + date + ", score = " + score;
	}
}

public class ScoreStats : Singleton<ScoreStats> {

	public List<ScoreData> scoreDataList = new List<ScoreData>();
	public List<ScoreData> day7Status = new List<ScoreData>();

	void Awake(){
		InitData ();
	}

	/// <summary>
	/// Dates have no zero padding and are compared as plain strings everywhere, so every date must
	/// be written in this same format.
	/// </summary>
	string Today() {
		return System.DateTime.Now.ToString ("yyyy-M-d");
	}

	void ResetData() {
		day7Status.Clear ();

		// The entries cover today and the following six days, all starting at zero.
		for (int i = 0; i < 7; i++) {
			System.DateTime tmpDateTime = System.DateTime.Now.AddDays(i);
			ScoreData d = new ScoreData ();
			d.date = tmpDateTime.ToString ("yyyy-M-d");
			d.score = 0;
			d.time = 0;
			d.moves = 0;
			day7Status.Add (d);
		}

		string js = JsonConvert.SerializeObject (day7Status);
		Debug.Log ("ResetData day7Status json = " + js);
		Singleton<GameSaveData>.Instance.Save ("day7Status", js);

		scoreDataList.Clear ();

		string jsd = JsonConvert.SerializeObject (scoreDataList);
		Debug.Log ("ResetData scoreDataList json = " + jsd);

		Singleton<GameSaveData>.Instance.Save ("scoreDataList", jsd);
	}

	void InitData() {
		// day7Status
		string json = Singleton<GameSaveData>.Instance.Load ("day7Status");
		if (string.IsNullOrEmpty (json)) {
			ResetData ();
		} else {
			day7Status = JsonConvert.DeserializeObject<List<ScoreData>> (json);
		}

		// Check time.
		string t = Today();
		bool found = false;
		bool miss = false;
		// The loop stops at today's entry or at the first earlier day with no score. Suppose the
		// last reset was three days ago and no game was played two days ago: that day's zero is
		// reached before today, so both lists are reset. Today's own zero is fine because the date
		// is checked first.
		for (int i = 0; i < day7Status.Count; i++) {
			if (day7Status [i].date == t) {
				found = true;
				break;
			}
			if (day7Status [i].score == 0) {
				// start time missed.
				miss = true;
				break;
			}
		}
		Debug.Log ("ScoreStats found = " + found + ", miss = " + miss);
		if (miss || (!found)) {
			ResetData ();
		} else {
			// scoreDataList
			string jScoreDataList = Singleton<GameSaveData>.Instance.Load ("scoreDataList");
			Debug.Log ("jScoreDataList = "+ jScoreDataList);
			if (!string.IsNullOrEmpty (jScoreDataList)) {
				scoreDataList = JsonConvert.DeserializeObject<List<ScoreData>> (jScoreDataList);
			}
		}

		Debug.Log ("===== scoreDataList ");
		foreach (var item in scoreDataList) {
			Debug.Log(item.ToString());
		}
		Debug.Log ("===== scoreDataList end");

		Debug.Log ("===== day7Status ");
		foreach (var item in day7Status) {
			Debug.Log(item.ToString());
		}
		Debug.Log ("===== day7Status end");
	}

	public void SetTodayScore(int score, int moves, int time){
		Debug.Log ("SetTodayScore score " + score + ", moves = " + moves);
		string t = Today();

		ScoreData sd = new ScoreData();
		sd.date = t;
		sd.moves = moves;
		sd.score = score;
		sd.time = time;
		// Inserting at the front keeps the list newest first, and GetTodayTopScore depends on that
		// order.
		scoreDataList.Insert (0, sd);

		string js = JsonConvert.SerializeObject (scoreDataList);
		Singleton<GameSaveData>.Instance.Save ("scoreDataList", js);

		for (int i = 0; i < day7Status.Count; i++) {
			// The stored best only ever rises, and nothing is updated if today is not in
			// day7Status.
			if(day7Status[i].date == t && score > day7Status[i].score){
				day7Status [i].score = score;

				string day7Json = JsonConvert.SerializeObject (day7Status);
				Singleton<GameSaveData>.Instance.Save ("day7Status", day7Json);

				break;
			}
		}

	}

	public List<ScoreData> GetTodayTopScore(){
		List<ScoreData> list = new List<ScoreData> ();
		string t = Today ();
		foreach (var item in scoreDataList) {
			// The list is newest first, so the first older entry ends today's run.
			if(item.date != t){
				break;
			}
			list.Add (item);
		}
		if (list.Count > 0) {
			list.Sort (delegate( ScoreData x,  ScoreData y) {
				return y.score.CompareTo(x.score);
			});
		}
		return list;
	}

	public List<ScoreData> Get7DaysTopScore(){
		List<ScoreData> list = new List<ScoreData> ();
		// Sorting a copy leaves day7Status in date order.
		if (day7Status.Count > 0) {
			list.AddRange (day7Status);
			list.Sort (delegate( ScoreData x,  ScoreData y) {
				return y.score.CompareTo(x.score);
			});
		}
		return list;
	}
	/// <summary>
	/// Returns the shared entry itself, or null when today is not among the seven days.
	/// </summary>
	public ScoreData GetTodayHighScore(){
		string t = System.DateTime.Now.ToString ("yyyy-M-d");
		foreach (var item in day7Status) {
			if(t == item.date){
				return item;
			}
		}
		return null;
	}
	public List<ScoreData> Get7DaysStatus(){
		return day7Status;
	}

}
