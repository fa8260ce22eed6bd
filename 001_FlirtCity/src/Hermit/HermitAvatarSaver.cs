/*
 * Uploads a hermit avatar as a PNG, but only when its face items differ from the last set uploaded
 * successfully. Items are compared after keeping only ids that Shop resolves as organs, so other
 * items do not trigger an upload. RequestSender base64-encodes the image into an updateUserData
 * request. It stores the items JSON only on success, so a failed upload is retried with the next
 * avatar.
 */
using System;
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;

namespace Hermit
{
    public static class HermitAvatarSaver
    {
        private static RequestCounter sReqCounter;
        private static string sItemsJson;

        public static void OnNewAvatar(Texture2D texture, int[] items)
        {
            if (IsSameItems(items))
                return;

            string itemsJson = JsonUtils.MakeJsonArray(items, false);
            byte[] data = texture.EncodeToPNG();

            RequestSender sender = new RequestSender(itemsJson, data);
            sender.Run();
        }

        public static bool IsSameItems(int[] items)
        {
            // Defaults to "[]" when nothing has been uploaded yet.
            string json = PlayerPrefs.GetString(RequestSender.KEY_ITEMS, "[]");
            int[] savedItems = JsonUtils.ToIntArray(JSON.Parse(json));
            return CheckFaceIdsEquality(savedItems, items);
        }

        private static bool CheckFaceIdsEquality(int[] savedItems, int[] currentItems)
        {
            // Example: if only id 5 resolves as an organ, items [5, 900] against saved [5] both
            // filter to [5], so nothing is uploaded.
            int[] diff = ArrayHelper.Difference(GetFaceStuffIdsArray(savedItems), GetFaceStuffIdsArray(currentItems));
            return diff.Length == 0;
        }

        private static int[] GetFaceStuffIdsArray(int[] items)
        {
            List<int> result = new List<int>();
            foreach (int item in items)
            {
                Item org = Shop.Instance.GetOrganById(item);
                if (org != null)
                    result.Add(item);
            }

            return result.ToArray();
        }

        private class RequestSender : IGetRequestAnswer
        {
            public const string KEY_ITEMS = "HermitAvatarSaver.items";
            /// <summary>
            /// Base64 output contains no quotes or backslashes, so substituting it into this JSON
            /// needs no escaping.
            /// </summary>
            private const string JSON_PATTERN = "{\"image_data\":\"[DATA]\"}";

            private readonly string mItemsJson;
            private readonly byte[] mData;

            public RequestSender(string itemsJson, byte[] data)
            {
                mItemsJson = itemsJson;
                mData = data;
            }

            public void Run()
            {
                string json = JSON_PATTERN.Replace("[DATA]", Convert.ToBase64String(mData));
                SingletonBehaviour<RequestBehaviour>.instance.SendReadyRequest(RequestBehaviour.Requests.updateUserData, json, this);
            }

            /// <summary>
            /// Any nonzero error code leaves the saved items unchanged.
            /// </summary>
            public void HandleAnswer(RequestBehaviour.Requests[] requests, int errorCode)
            {
                if (errorCode == 0)
                {
                    PlayerPrefs.SetString(KEY_ITEMS, mItemsJson);
                }
            }

            public bool isDestroyable { get { return true; } }
        }
    }
}
