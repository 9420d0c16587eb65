/*
 * Schedules and cancels device push notifications through the LiveOps plugin, using timers read
 * from game data: food and PvP ticket refill, the next free picture, the next PvP season and
 * dispatch completion. One shared instance is reached through Instance. SetData sends per-user
 * targeting values, registers the user ID and then initializes the plugin.
 * SetLocalPushNotification works out each remaining time in seconds against the current Unix time
 * and passes it to AddNotification, while Clear cancels every push ID in the ContentID range. Each
 * ContentID's integer value is used both as the push ID and as the row key for the notification
 * text.
 */
using System;
using UnityEngine;

public class NotificationManager
{
    public NotificationManager()
    {
        return;
    }

    /// <summary>
    /// The integer values are both push IDs and text-table row keys; only values 1 to 5 are
    /// scheduled here, and End (18, one past the last member) bounds the loop in Clear.
    /// </summary>
    private enum ContentID : int
    {
        Invalid = 0,
        식량완충 = 1,
        투기장포인트완충 = 2,
        투기장다음시즌 = 3,
        무료그림 = 4,
        파견완료 = 5,
        식량지급 = 11,
        금화지급 = 12,
        은화지급 = 13,
        그림지급 = 14,
        고급그림지급 = 15,
        경험치두배 = 16,
        은화두배 = 17,
        End
    }
    
    private static NotificationManager _instance = null;
	public static NotificationManager Instance
	{
		get
		{
			// Created on first access and then reused for every later call.
			if ( _instance == null )
			{
                _instance = new NotificationManager();
			}

			return _instance;
		}
	}

    public void SetData()
    {
        bool isLanguageSet = false;
        // Keyed by user NID, so each account on the device remembers the language it last
        // reported.
        string languageKey = string.Format( "{0}_InGame_Language", GameData._userData._userNid );

        if ( PlayerPrefs.HasKey( languageKey ) )
        {
            string savedLanguage = PlayerPrefs.GetString( languageKey );
            if ( savedLanguage == Pj1._languageCode )
                isLanguageSet = true;
        }

        // Targeting data is sent only when no language was stored or the stored one differs from
        // the current code.
        if ( !isLanguageSet )
        {
            IgaworksUnityPluginAOS.LiveOps.setTargetingData( "InGame_Language", Pj1._languageCode );
            PlayerPrefs.SetString( languageKey, Pj1._languageCode );
        }

        TimeSpan utcOffset = TimeZone.CurrentTimeZone.GetUtcOffset( DateTime.UtcNow );
        // Whole hours of offset, e.g. a +9 hour zone is sent as 9.
        string utcOffsetStr = utcOffset.TotalHours.ToString();
        IgaworksUnityPluginAOS.LiveOps.setTargetingData( "UTC_Offset", utcOffsetStr );
        IgaworksUnityPluginAOS.LiveOps.setTargetingData( "Connected_Server", Pj1._server.ToString() );

        SetUserId();

        // Initialization comes last, after the targeting values and the user ID have been set.
        IgaworksUnityPluginAOS.LiveOps.initialize();
    }

    public void SetUserId()
    {
        string userIdKey = string.Format( "{0}_IgaworksSettedUserId", GameData._userData._userNid );

        // The UserName targeting value is sent once per user NID on this device, with the flag key
        // marking it done; setUserId below runs on every call.
        if ( !PlayerPrefs.HasKey( userIdKey ) )
        {
            IgaworksUnityPluginAOS.LiveOps.setTargetingData( "UserName", GameData._userData._userSid );
            PlayerPrefs.SetInt( userIdKey, 1 );
        }

        IgaworksUnityPluginAOS.Common.setUserId( GameData._userData._userNid );
    }

    public void Clear()
    {
        // Steps through the enum's integer values from 1 up to 17, so values 6 to 10, which have
        // no member, are cancelled too.
        for ( NotificationManager.ContentID contentId = NotificationManager.ContentID.식량완충; contentId < NotificationManager.ContentID.End; contentId++ )
        {
            int id = GetId( contentId );
            IgaworksUnityPluginAOS.LiveOps.cancelClientPushEvent( id );
        }
    }

    public void SetLocalPushNotification()
    {
        SetFoodFullChargeNotify();
        SetFreePicChargeNotify();
        SetPvPTicketFullChargeNotify();
        SetPvPSeasonUpdateNotify();
        SetDispatchCompleteNotify();
    }

    public void SetFoodFullChargeNotify()
    {
        if ( GameData._userData._food < GameData._userData._foodMax )
        {
            long now = Util.GetUnixTimestampUtcNow( true );
            // Seconds until the next single unit arrives; the block below adds one whole interval
            // for each unit after that.
            long remainSec = GameData._userData._foodUpdateTime - now;

            if ( GameData._userData._food < GameData._userData._foodMax - 1 )
            {
                // Example: food 7 of 10, next unit in 120 s, interval 300 s gives 2 more units, so
                // 600 s is added and the push fires in 720 s.
                int remainCount = GameData._userData._foodMax - GameData._userData._food - 1;
                long addSec = remainCount * GameData._userData._foodUpdateInterval;
                if ( addSec > 0 )
                    remainSec += addSec;
            }

            AddNotification( remainSec, NotificationManager.ContentID.식량완충 );
        }
    }

    public void SetFreePicChargeNotify()
    {
        long now = Util.GetUnixTimestampUtcNow( true );
        long nextTime = (long)GameData._pictureData.next_time;

        // Only a reset time still in the future gets a push; one already reached adds nothing.
        if ( now < nextTime )
        {
            long remainSec = nextTime - now;
            AddNotification( remainSec, NotificationManager.ContentID.무료그림 );
        }
    }

    public void SetPvPTicketFullChargeNotify()
    {
        if ( PvpData._curTicket < PvpData._maxTicket )
        {
            // The next ticket is due one interval after the last update; e.g. 3 of 5 tickets, next
            // due in 200 s, 1800 s interval adds one interval and schedules at 2000 s.
            long nextTime = (long)( PvpData._lastUpdate + PvpData._interval );
            long now = Util.GetUnixTimestampUtcNow( true );
            long remainSec = nextTime - now;

            if ( PvpData._curTicket < PvpData._maxTicket - 1 )
            {
                int remainCount = PvpData._maxTicket - PvpData._curTicket - 1;
                long addSec = remainCount * (long)PvpData._interval;
                if ( addSec > 0 )
                    remainSec += addSec;
            }

            AddNotification( remainSec, NotificationManager.ContentID.투기장포인트완충 );
        }
    }

    public void SetPvPSeasonUpdateNotify()
    {
        long now = Util.GetUnixTimestampUtcNow( true );
        long nextSeason = (long)PvpData._nextSeason;

        if ( now < nextSeason )
        {
            long remainSec = nextSeason - now;
            AddNotification( remainSec, NotificationManager.ContentID.투기장다음시즌 );
        }
    }

    public void SetDispatchCompleteNotify()
    {
        long completeTime = GameData._dispatchData.GetLastCompleteTime();

        // Zero or less is taken to mean there is nothing to wait for.
        if ( completeTime > 0 )
        {
            long now = Util.GetUnixTimestampUtcNow( true );
            if ( completeTime > now )
            {
                long remainSec = completeTime - now;
                AddNotification( remainSec, NotificationManager.ContentID.파견완료 );
            }
        }
    }

    /// <summary>
    /// when is a delay in seconds from now, since every caller passes a remaining-seconds value.
    /// </summary>
    private void AddNotification( long when, NotificationManager.ContentID contentId )
    {
        int id = GetId( contentId );
        string text = GetContentText( id );
        IgaworksUnityPluginAOS.LiveOps.setNormalClientPushEvent( when, text, id, true );
    }

    private string GetContentText( int id )
    {
        // Looks up the row named by the decimal ID in the db_notification table.
        return TableData.GetStr( "db_notification", id.ToString(), "text" );
    }

    private string GetContentTitle()
    {
        return TableData.GetStr( "db_text_ui", "sns_invite_title", "text" );
    }

    private int GetId( NotificationManager.ContentID contentId )
    {
        return (int)contentId;
    }
}
