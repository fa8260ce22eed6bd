/*
 * Gathers notifications from registered generators when the app goes into pause and schedules them
 * in one batch through the platform. It also keeps every NotificationBackData the platform
 * reports. The constructor subscribes to the platform callback and the pause event only if a
 * platform exists. Received data accumulates until ClearReceivedData, and OnNewDataReceive signals
 * each arrival.
 */
using System;
using System.Collections.Generic;

namespace Notifications
{

	public class NotificationsManager : Singleton<NotificationsManager>
	{
	    public event Action OnNewDataReceive;

		private List<NotificationBackData> _receivedBackData;
		private INotificationPlatform _platform;

		private List<INotificationGenerator> _generators;
        private bool _enabled;

		public NotificationsManager () {
            _enabled = true;
			_generators = new List<INotificationGenerator>();
			_receivedBackData = new List<NotificationBackData>();
			_platform = NotificationPlatformFactory.createPlatform();
			// Both subscriptions depend on the platform, so without one the manager never pushes
			// and never receives.
			if (_platform != null) {
				_platform.OnReceiveNotificationBack += OnReceiveNotification;
				SingletonBehaviour<EventDispatcher>.instance.OnAppPaused += OnPause;
			}
		}

		public IEnumerable<NotificationBackData> AllReceivedData () {
			// Indexing by position instead of foreach re-reads Count each step, so data added
			// while a caller iterates is still reached rather than raising a collection-modified
			// error.
			var i = 0;
			while(i < _receivedBackData.Count) {
				yield return _receivedBackData[i];
				++i;
			}
		}

		public bool hasReceivedData {
			get {
				return _receivedBackData.Count > 0;
			}
		}

		public void ClearReceivedData () {
			_receivedBackData.Clear();
		}

		public void SetEnabled(bool a_value) {
			_enabled = a_value;
		}

		public void AddGenerator (INotificationGenerator a_generator) {
			_generators.Add(a_generator);
		}

		private void OnReceiveNotification (NotificationBackData a_backData) {
			_receivedBackData.Add(a_backData);
	        SaveCalls.Call(OnNewDataReceive);
		}

		private void OnPause (bool a_paused) {
            // Acts only on entering pause, with a platform, and while enabled; resuming does
            // nothing.
            if (!a_paused || _platform == null || !_enabled) {
                return;
            }

            var data = new List<NotificationData>();

	        for (int i = 0; i < _generators.Count; ++i) {
	            var notifArr = _generators[i].GetPushNotifications();
	            if (notifArr == null || notifArr.Length == 0) {
	                continue;
	            }

                foreach (var notif in notifArr) {
                    // A null entry is logged with its generator and skipped, so the rest of the
                    // batch is still sent.
                    if (notif == null) {
                        UnityEngine.Debug.LogException(new Exception("[NotificationManager] null data: " + _generators[i]));
                    } else {
                        data.Add(notif);
                    }
                }
            }

			// Nothing is sent to the platform when no generator produced anything.
			if(data.Count == 0) {
				return;
			}

            _platform.PushNotifications(data.ToArray());
        }
	}
}
