/*
 * Show is generic, so both ToBson and Deserialize use the serializer for the static type T. The
 * read-back line can then be compared with the JSON line to see whether a round trip keeps every
 * field.
 */
using System;
using System.Collections.Generic;
using CommonModel.ChatUser;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;

namespace BsonExample
{
    /// <summary>
    /// Writes a ChatMsg and a ChatUser as BSON and as JSON, then reads the BSON back.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            // Each GenerateNewId call gives a distinct id, so _id and Uid differ from each other
            // and from run to run.
            var msg = new CommonModel.ChatMsg.ChatMsg
            {
                _id = ObjectId.GenerateNewId(),
                MsgId = "1001",
                MsgType = 1,
                Content = "你好",
                Time = DateTime.UtcNow,
                Uin = 42,
                FromUserName = "alice",
                ToUserName = "bob",
                Send = true,
                Uid = ObjectId.GenerateNewId()
            };
            var user = new ChatUser
            {
                _id = ObjectId.GenerateNewId(),
                Name = "demo",
                Uname = "demo01",
                Actions = new List<string> { "reply", "group" },
                OemId = ObjectId.GenerateNewId()
            };
            Show(msg);
            Show(user);
        }

        private static void Show<T>(T model)
        {
            byte[] bson = model.ToBson();
            Console.WriteLine("{0}: {1} BSON bytes", typeof(T).Name, bson.Length);
            Console.WriteLine("JSON: {0}", model.ToJson());
            Console.WriteLine("read back: {0}", BsonSerializer.Deserialize<T>(bson).ToJson());
            Console.WriteLine();
        }
    }
}
