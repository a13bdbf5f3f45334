/*
 * Reads and writes the notification list of integers under one fixed cache key; a failed read
 * gives an empty list, and each save overwrites the stored list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Repositories
{
	public class NotificationRepository : INotificationRepository
	{
		private const string CacheKey = "Notifications";

		private ICacheManager _CacheManager;

		public NotificationRepository(ICacheManager cacheManager) : base()
		{
			_CacheManager = cacheManager;
		}

		public async Task<IList<int>> GetNotifications()
		{
			try
			{
				return await _CacheManager.Get<IList<int>>(CacheKey);
			}
			catch (Exception)
			{
				return new List<int>();
			}
		}

		public async Task SaveNotifications(IList<int> notifications)
		{
			await _CacheManager.Add(CacheKey, notifications);
		}
	}
}
