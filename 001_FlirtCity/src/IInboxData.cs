/*
 * Inbox data that exposes an item count and raises OnChange when it updates.
 */
using System;

public interface IInboxData {
	event Action OnChange;
	int GetItemsCount();
}
