/*
 * Round-trips a WeChatError holding a ChatMsg, and separately a ChatUser, through BSON. It checks
 * that ids, nested objects, the time, non-ASCII text, a 64-bit number and a string list all come
 * back equal.
 */
using System;
using System.Collections.Generic;
using CommonModel.ChatUser;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using Xunit;

public class ModelBsonTests
{
	[Fact]
	public void Models_ComeBackFromBsonWithTheSameValues()
	{
		// Uin is above the Int32 range, so it checks that a 64-bit value survives.
		var msg = new CommonModel.ChatMsg.ChatMsg
		{
			_id = ObjectId.GenerateNewId(),
			MsgId = "m1",
			MsgType = 1,
			Content = "你好",
			Time = new DateTime(2026, 12, 19, 8, 30, 0, DateTimeKind.Utc),
			Uin = 123456789012L,
			FromUserName = "a",
			ToUserName = "b",
			Send = true,
			Uid = ObjectId.GenerateNewId()
		};
		var error = new WeChatError { _id = ObjectId.GenerateNewId(), Name = "err", WeChatMember = new WeChatMember(), ChatMsg = msg };
		var user = new ChatUser { _id = ObjectId.GenerateNewId(), Uname = "u", Actions = new List<string> { "reply", "group" }, OemId = ObjectId.GenerateNewId() };

		WeChatError errorBack = BsonSerializer.Deserialize<WeChatError>(error.ToBson());
		ChatUser userBack = BsonSerializer.Deserialize<ChatUser>(user.ToBson());

		// Comparing the JSON of both objects checks every mapped field at once, and the asserts
		// after it check single fields directly.
		Assert.Equal(error.ToJson(), errorBack.ToJson());
		Assert.Equal(error._id, errorBack._id);
		Assert.NotNull(errorBack.WeChatMember);
		Assert.Equal(msg._id, errorBack.ChatMsg._id);
		Assert.Equal(msg.Uid, errorBack.ChatMsg.Uid);
		// BSON stores times as UTC milliseconds, so a UTC value with whole seconds compares equal
		// after the round trip.
		Assert.Equal(msg.Time, errorBack.ChatMsg.Time);
		Assert.Equal("你好", errorBack.ChatMsg.Content);
		Assert.Equal(user._id, userBack._id);
		Assert.Equal(user.OemId, userBack.OemId);
		Assert.Equal(user.Actions, userBack.Actions);
	}
}
