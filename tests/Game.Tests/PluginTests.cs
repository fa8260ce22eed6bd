using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LocalizationTool.CsvTool;
using Prime31;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The plug-in part's rules the jobs rest on: JSON, the frame-driven dispatcher and timer, CSV, billing.</summary>
    public class PluginTests : IDisposable
    {
        public PluginTests() { EngineLoop.Reset(); }

        public void Dispose()
        {
            GoogleIAB.testPurchasesPaid = false;
            EngineLoop.Reset();
        }

        [Fact]
        public void JsonParsesAndWritesBack()
        {
            const string text = "{\"a\":1,\"b\":[2.5,\"x\\n\\u0041\",true,null],\"c\":{}}";
            JSONNode json = JSON.Parse(text);
            Assert.Equal(1, json["a"].AsInt);
            Assert.Equal(2.5f, json["b"][0].AsFloat);
            Assert.Equal("x\nA", json["b"][1].Value);
            Assert.True(json["b"][2].AsBool);
            Assert.True(json["b"][3] == null);
            Assert.Equal(text.Replace("\\u0041", "A"), json.ToString());
            Assert.Throws<FormatException>(() => JSON.Parse("{\"a\":}"));
        }

        [Fact]
        public void JsonMissingKeysReadEmptyAndWritesCreateThem()
        {
            JSONNode json = JSON.Parse("{}");
            Assert.True(json["no"]["deeper"] == null);
            Assert.Equal(0, json["no"].AsInt);
            Assert.Null((string)json["no"]);
            Assert.Equal(0, json["no"].AsArray.Count);
            Assert.Equal("{}", json.ToString());

            json["x"]["y"] = "z";
            json["n"].AsInt = 5;
            json["list"][0] = "first";
            Assert.Equal("{\"x\":{\"y\":\"z\"},\"n\":5,\"list\":[\"first\"]}", json.ToString());
            Assert.True(JsonUtils.HasKey(json, "n"));
            Assert.False(JsonUtils.HasKey(json, "none"));
        }

        [Fact]
        public void JsonUtilsConvertArrays()
        {
            Assert.Equal(new[] { 3, 4 }, JsonUtils.ToIntArray(JSON.Parse("[3,\"4\"]")));
            Assert.Equal("[1,2]", JsonUtils.MakeJsonArray(new[] { 1, 2 }, false));
            Assert.Equal("[\"a\",\"b\"]", JsonUtils.MakeJsonArray(new List<string> { "a", "b" }, true));
            Assert.Equal("[7]", JsonUtils.ToJson(new[] { 7 }).ToString());
        }

        [Fact]
        public void SingleCallsRunOnceAtFrameEndAndWeakOnesAreCleared()
        {
            int calls = 0;
            Action call = () => calls++;
            EventDispatcher dispatcher = SingletonBehaviour<EventDispatcher>.instance;
            dispatcher.AddSingleCall(call, false);
            dispatcher.AddSingleCall(call, false);
            EngineLoop.Step();
            Assert.Equal(1, calls);

            dispatcher.AddSingleCall(call, false);
            dispatcher.ClearWeekCalls();
            EngineLoop.Step();
            Assert.Equal(1, calls);
        }

        [Fact]
        public void TimerRunsDelayAndTickCallsOnGameTime()
        {
            int delayed = 0, ticks = 0;
            Action delay = () => delayed++;
            Action tick = () => ticks++;
            Timer.instance.AddDelayCall(delay, 0.5f);
            Timer.instance.AddTickTimer(tick, 1f);
            for (int i = 0; i < 31; i++) EngineLoop.Step(0.1f);
            Assert.Equal(1, delayed);
            Assert.Equal(3, ticks);

            Timer.instance.Remove(tick);
            Assert.False(Timer.instance.HasCallback(tick));
            for (int i = 0; i < 20; i++) EngineLoop.Step(0.1f);
            Assert.Equal(3, ticks);
        }

        [Fact]
        public void CsvReaderHandlesQuotes()
        {
            byte[] csv = Encoding.UTF8.GetBytes("k1,v1\n\"k,2\",\"a \"\"b\"\"\nc\"\n");
            using (var reader = new CsvFileReader(new MemoryStream(csv), EmptyLineBehavior.NoColumns))
            {
                var row = new List<string>();
                Assert.True(reader.ReadRow(row));
                Assert.Equal(new[] { "k1", "v1" }, row);
                Assert.True(reader.ReadRow(row));
                Assert.Equal(new[] { "k,2", "a \"b\"\nc" }, row);
                Assert.False(reader.ReadRow(row));
            }
        }

        [Fact]
        public void BillingAnswersUnpaidUnlessATestSetsItPaid()
        {
            string failed = null;
            GooglePurchase paid = null;
            Action<string> onFailed = e => failed = e;
            Action<GooglePurchase> onPaid = p => paid = p;
            GoogleIABManager.purchaseFailedEvent += onFailed;
            GoogleIABManager.purchaseSucceededEvent += onPaid;
            try
            {
                GoogleIAB.init("key");
                GoogleIAB.purchaseProduct("gold_1", "payload");
                EngineLoop.Step();
                Assert.NotNull(failed);
                Assert.Null(paid);

                GoogleIAB.testPurchasesPaid = true;
                GoogleIAB.purchaseProduct("gold_1", "payload");
                EngineLoop.Step();
                Assert.Equal("gold_1", paid.productId);
                Assert.Equal("gold_1", JSON.Parse(paid.originalJson)["productId"].Value);
                GoogleIAB.consumeProduct("gold_1");
                EngineLoop.Step();
            }
            finally
            {
                GoogleIABManager.purchaseFailedEvent -= onFailed;
                GoogleIABManager.purchaseSucceededEvent -= onPaid;
            }
        }
    }
}
