/*
 * Talks to a remote score server for three operations: adding a score, viewing a level's scores
 * and updating player details. It exposes progress and error flags as change-notifying properties.
 * Each public method stores its arguments in shared fields and starts a BackgroundWorker. The
 * worker builds a query from the secret and IGameSettings values, encrypts it with
 * Crypto.AES_encrypt and starts an asynchronous GET. The matching callback sets the flags, and for
 * views it fills ScoreList from JSON.
 */
using System;
using FindTheCat.Core.Services;
using System.Net;
using System.IO;
using FindTheCat.Core.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Cirrious.CrossCore;

namespace FindTheCat.Droid
{
	public class Leaderboards : ILeaderboards
	{
		/// <summary>
		/// Every request is this base address with the escaped, encrypted payload appended after
		/// data=. A const may appear in an instance field initializer because it is a compile-time
		/// value.
		/// </summary>
		string scorePath = String.Format("http://www.weldeno.example/scores/android/{0}/scores.php?data=", folder);
		string userAgent = "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.0)";

		const string secret = "YOUR_LEADERBOARD_SECRET";
		const string folder = "findthecat";

		/// <summary>
		/// SubmitScore and GetScores write these fields and the DoWork handlers read them later, so
		/// a second call before a worker runs replaces the first call's values.
		/// </summary>
		int currentScore = 0;
		int currentLevel = 0;

		IGameSettings settings;

		/// <summary>
		/// Field initializers run before this constructor body, so the three workers already exist
		/// when their DoWork handlers are attached, even though they are declared later.
		/// </summary>
		public Leaderboards()
		{
			settings = Mvx.Resolve<IGameSettings>();
			bgWorkerSubmit.DoWork += BgWorkerSubmit_DoWork;
			bgWorkerGet.DoWork += BgWorkerGet_DoWork;
			bgWorkerUpdate.DoWork += BgWorkerUpdate_DoWork;
		}

		BackgroundWorker bgWorkerSubmit = new BackgroundWorker();
		void BgWorkerSubmit_DoWork(object sender, DoWorkEventArgs e)
		{
			IsErrorSubmitting = false;
			IsSubmittingScore = true;

			string plainData = String.Format("secret={0}&id=add&name={1}&score={2}&level={3}&country={4}&deviceid={5}", secret, settings.PlayerNameSetting, currentScore, currentLevel, settings.CountrySetting, settings.DeviceIDSetting);
			string encryptedData = Crypto.AES_encrypt(plainData);
			// Escaped so that characters in the encrypted text can't break the query string it is
			// appended to.
			encryptedData = Uri.EscapeDataString(encryptedData);

			Uri uri = new Uri(String.Format("{0}{1}", scorePath, encryptedData));
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
			// DoWork returns as soon as the request starts, so the worker stops being busy then;
			// completion is signalled only by the flags set in the callback.
			request.BeginGetResponse(Submit_Callback, request);
		}

		void Submit_Callback(IAsyncResult ar)
		{

			HttpWebRequest request = (HttpWebRequest)ar.AsyncState;
			try
			{
				using (HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(ar))
				{
					// Every path sets the error flag before clearing the busy flag, so a listener
					// reacting to busy going false already sees the outcome.
					if (response.StatusCode == HttpStatusCode.OK)
					{
						IsErrorSubmitting = false;
						IsSubmittingScore = false;
					}
					else
					{
						IsErrorSubmitting = true;
						IsSubmittingScore = false;
					}
				}
			}
			catch
			{
				IsErrorSubmitting = true;
				IsSubmittingScore = false;
			}
		}

		BackgroundWorker bgWorkerGet = new BackgroundWorker();
		void BgWorkerGet_DoWork(object sender, DoWorkEventArgs e)
		{
			IsErrorGettingScore = false;
			IsGettingScore = true;

			string plainData = String.Format("secret={0}&id=view&level={1}", secret, currentLevel);
			string encryptedData = Crypto.AES_encrypt(plainData);
			encryptedData = Uri.EscapeDataString(encryptedData);

			Uri uri = new Uri(String.Format("{0}{1}", scorePath, encryptedData));
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
			request.UserAgent = userAgent;
			request.BeginGetResponse(Get_Callback, request);
		}

		void Get_Callback(IAsyncResult ar)
		{
			HttpWebRequest request = (HttpWebRequest)ar.AsyncState;
			try
			{
				HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(ar);
				if (response.StatusCode == HttpStatusCode.OK)
				{
					using (var streamReader = new StreamReader(response.GetResponseStream()))
					{
						var result = streamReader.ReadToEnd();
						// ScoreList is assigned before the flags change, so listeners woken by
						// IsGettingScore see the new list. A non-OK status or any exception,
						// including a JSON parse failure, leaves ScoreList null.
						ScoreList = JsonConvert.DeserializeObject<List<Score>>(result);
						IsErrorGettingScore = false;
						IsGettingScore = false;
					}
				}
				else
				{
					ScoreList = null;
					IsErrorGettingScore = true;
					IsGettingScore = false;
				}
			}
			catch
			{
				ScoreList = null;
				IsErrorGettingScore = true;
				IsGettingScore = false;
			}
		}

		BackgroundWorker bgWorkerUpdate = new BackgroundWorker();
		void BgWorkerUpdate_DoWork(object sender, DoWorkEventArgs e)
		{
			IsErrorUpdating = false;
			IsServerUpdating = true;

			string plainData = String.Format("secret={0}&id=update&name={1}&country={2}&deviceid={3}", secret, settings.PlayerNameSetting, settings.CountrySetting, settings.DeviceIDSetting);
			string encryptedData = Crypto.AES_encrypt(plainData);
			encryptedData = Uri.EscapeDataString(encryptedData);

			Uri uri = new Uri(String.Format("{0}{1}", scorePath, encryptedData));
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
			request.BeginGetResponse(Update_Callback, request);
		}

		void Update_Callback(IAsyncResult ar)
		{
			HttpWebRequest request = (HttpWebRequest)ar.AsyncState;
			try
			{
				using (HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(ar))
				{
					if (response.StatusCode == HttpStatusCode.OK)
					{
						IsErrorUpdating = false;
						IsServerUpdating = false;
					}
					else
					{
						IsErrorUpdating = true;
						IsServerUpdating = false;
					}
				}
			}
			catch
			{
				IsErrorUpdating = true;
				IsServerUpdating = false;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		bool isServerUpdating;
		public bool IsServerUpdating
		{
			get { return isServerUpdating; }
			set
			{
				if (isServerUpdating == value)
					return;
				isServerUpdating = value;
				RaisePropertyChanged();
			}
		}

		bool isErrorUpdating;
		public bool IsErrorUpdating
		{
			get { return isErrorUpdating; }
			set
			{
				if (isErrorUpdating == value)
					return;
				isErrorUpdating = value;
				RaisePropertyChanged();
			}
		}

		bool isGettingScore;
		public bool IsGettingScore
		{
			get { return isGettingScore; }
			set
			{
				if (isGettingScore == value)
					return;
				isGettingScore = value;
				RaisePropertyChanged();
			}
		}

		bool isErrorGettingScore;
		public bool IsErrorGettingScore
		{
			get { return isErrorGettingScore; }
			set
			{
				if (isErrorGettingScore == value)
					return;
				isErrorGettingScore = value;
				RaisePropertyChanged();
			}
		}

		bool isSubmittingScore;
		public bool IsSubmittingScore
		{
			get { return isSubmittingScore; }
			set
			{
				if (isSubmittingScore == value)
					return;
				isSubmittingScore = value;
				RaisePropertyChanged();
			}
		}

		bool isErrorSubmitting;
		public bool IsErrorSubmitting
		{
			get { return isErrorSubmitting; }
			set
			{
				if (isErrorSubmitting == value)
					return;
				isErrorSubmitting = value;
				RaisePropertyChanged();
			}
		}

		/// <summary>
		/// With the IsBusy check, a call made while the worker is still building a request stores
		/// its values but starts no request of its own.
		/// </summary>
		public void SubmitScore(int score, int level)
		{
			currentScore = score;
			currentLevel = level;
			if (!bgWorkerSubmit.IsBusy)
				bgWorkerSubmit.RunWorkerAsync();
		}

		public void GetScores(int level)
		{
			currentLevel = level;
			if (!bgWorkerGet.IsBusy)
				bgWorkerGet.RunWorkerAsync();
		}

		public void UpdateServerInfo()
		{
			if (!bgWorkerUpdate.IsBusy)
				bgWorkerUpdate.RunWorkerAsync();
		}

		List<Score> scoreList;
		public List<Score> ScoreList
		{
			get { return scoreList; }
			set
			{
				// This compares references, so a new list always raises the event even when its
				// contents are equal, while assigning null over null raises nothing.
				if (scoreList == value)
					return;
				scoreList = value;
				RaisePropertyChanged();
			}
		}

		/// <summary>
		/// CallerMemberName supplies the property name, such as "IsServerUpdating", which
		/// OptionsView matches as a string. The event runs on whichever thread sets the property,
		/// including the callbacks' completion thread.
		/// </summary>
		void RaisePropertyChanged([CallerMemberName] String caller = "")
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(caller));
		}
	}
}
