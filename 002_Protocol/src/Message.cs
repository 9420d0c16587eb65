/*
 * Message records carry a new flag, a type, an id, a timestamp and a prize that starts as an empty
 * CommonPrize. Normal messages add a coded title; event messages add a plain string.
 */
using System;

public class MsgTitle {
	public int Code { get; set; }
	public string Param1 { get; set; }
	public string Param2 { get; set; }
}

public class Message {
	public bool New { get; set; }
	public MsgType Type { get; set; }
	public int Id { get; set; }
	public long Date { get; set; }
	private CommonPrize _prize = new CommonPrize();
	public CommonPrize Prize { 
		get { return _prize;  }
		set { _prize = value; } 
	}
}

public class MessageNormal : Message {
	public MsgTitle Title { get; set; }
}

public class MessageEvent : Message {
	public string Title { get; set; }
}
