// Stand-in for the game's server: plain, in process (no network, no port). The host plugs
// Handle into UnityEngine.WWW.apiHandler; every Request.API_* path the game calls is answered here with the
// reply its caller reads (the paths, params and reply keys of src/Request.cs and its callers). It keeps the
// accounts it creates in a file (ServerState.json in GAME_SERVER_DATA_PATH, read at the start, written after each
// change) and answers each job with its result, computed from the request, the account
// and the master data by the plainest rule, mostly the one the client's own pages show or send: stamina spent
// on a match start and won back over time, a won mission's coins, exp and rewards (its next mission unlocked),
// PvP points, continues, slots and stamina bought with an item or a real coin, the PvP shop, daily mission and
// achievement rewards, a verified receipt's real coins, and the profile, team, friend, gift, sale, evolution
// and core jobs as the request says, the day's login reward and a redeem code's gift. A job the account cannot pay for is refused with a negative code. It does
// not rebuild the real server's finer rules.
// The small master data (skills, footballers, formulas, one quest, a gacha paid in coins and one in friend points,
// ...) is MasterData.json beside it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace GameServer
{
	public class Server
	{
		// Error codes the client handles (Request.RequestError and the positive codes of Request.WaitForRequest).
		const int kOk = 0;
		const int kNoAccount = -1;
		const int kFriendSelf = -2;
		const int kAlreadyFriend = -3;
		const int kNotExist = -4;
		const int kTransferIdInvalid = -6;
		const int kFriendListFull = -7;
		const int kTargetFriendListFull = -8;
		const int kGiftTooOften = -9;
		// The account lacks what the job costs (stamina, coins, an item, metal); a receipt that does not check out.
		const int kLacking = -10;
		const int kBadReceipt = -11;
		// A redeem code this account has used already.
		const int kCodeUsed = -10;
		// A request that names what the account does not have (a mission, team, starter, friend gift); callers only act
		// on 0, negative codes show no retry.
		const int kNotAvailable = -100;
		// Positive: 9 = password invalid / account moved (the client wipes its prefs and goes to LandingScene).
		const int kSessionInvalid = 9;
		const int kUnknownPath = 1;

		// Footballer instance stats; each also has _add, _core and _trained forms.
		static readonly string[] Stats = { "sta", "pow", "sht", "dri", "pas", "blk", "spd", "gk_sav", "gk_pk_sav", "gk_rsd", "gk_pas" };

		// ItemData.Type id -> the user key that counts it.
		static readonly Dictionary<int, string> ItemKeys = new Dictionary<int, string>
		{
			{ 1, "metal" }, { 2, "coin" }, { 3, "real_coin" }, { 4, "friend_point" }, { 5, "parts_coupon" },
			{ 6, "stamina_recover" }, { 7, "add_inventory_size" }, { 8, "add_friend_size" }, { 9, "red_coupon" },
			{ 10, "yellow_coupon" }, { 11, "green_coupon" }, { 12, "continue_coupon" }, { 13, "key" },
		};

		// GachaData.GACHA_TYPE (a draw's `t`) -> the user key it is paid with.
		static readonly string[] GachaPayKeys = { null, "coin", "real_coin", "friend_point", "red_coupon", "yellow_coupon", "green_coupon" };

		// CoreCombinePage: the coins a part of each rarity (1-5) adds to a core's price.
		static readonly int[] CorePartCoins = { 0, 1000, 2000, 4000, 8000, 12000 };

		// The client's language names (K_Localization.language) and the server's codes (UserData.Update).
		static readonly Dictionary<string, string> LanguageCodes = new Dictionary<string, string>
		{
			{ "English", "en" }, { "Chinese", "zh-cn" }, { "Vietnam", "vn" },
		};

		readonly JsonObject _master;
		readonly Dictionary<int, JsonObject> _footballerRows = new Dictionary<int, JsonObject>();
		readonly Dictionary<int, JsonObject> _skillRows = new Dictionary<int, JsonObject>();
		readonly Dictionary<int, Account> _accounts = new Dictionary<int, Account>();
		readonly List<Relation> _relations = new List<Relation>();
		readonly Dictionary<string, Func<Call, JsonNode>> _routes = new Dictionary<string, Func<Call, JsonNode>>();
		readonly Random _random = new Random(20240101);
		readonly object _lock = new object();
		readonly int _helperId;
		int _nextUserId = 10000;
		int _nextInstanceId = 1000;
		int _nextTeamId = 1;
		int _nextStartId = 1;
		// The state file (fields, and the accounts' read-only lists filled in place) and its last written text.
		static readonly JsonSerializerOptions StateOptions = new JsonSerializerOptions
		{
			IncludeFields = true, PreferredObjectCreationHandling = JsonObjectCreationHandling.Populate,
		};
		readonly string _statePath;
		string _savedState;

		public Server()
		{
			_master = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "MasterData.json")));
			foreach (JsonNode row in (JsonArray)_master["footballer_arr"])
			{
				_footballerRows[(int)row["footballer_id"]] = (JsonObject)row;
			}
			foreach (JsonNode row in (JsonArray)_master["skill_arr"])
			{
				_skillRows[(int)row["id"]] = (JsonObject)row;
			}
			AddRoutes();

			// The state kept by earlier starts: GAME_SERVER_DATA_PATH, else "ServerData" beside the program.
			string dir = Environment.GetEnvironmentVariable("GAME_SERVER_DATA_PATH");
			_statePath = Path.Combine(string.IsNullOrEmpty(dir) ? Path.Combine(AppContext.BaseDirectory, "ServerData") : dir, "ServerState.json");
			if (File.Exists(_statePath))
			{
				State state = JsonSerializer.Deserialize<State>(File.ReadAllText(_statePath), StateOptions);
				foreach (Account a in state.accounts)
				{
					_accounts[a.id] = a;
				}
				_relations.AddRange(state.relations);
				_helperId = state.helperId;
				_nextUserId = state.nextUserId;
				_nextInstanceId = state.nextInstanceId;
				_nextTeamId = state.nextTeamId;
				_nextStartId = state.nextStartId;
				return;
			}

			// One account that is there from the start, so that a single player has a helper to pick before a
			// mission (rand_friend_arr), an opponent in the PvP list and someone to find with friend/search.
			JsonObject helper = (JsonObject)_master["helper"];
			Account h = CreateAccount((string)helper["user_name"], (int)helper["emblem_id"], (int)helper["shirt_id"],
				(int)helper["shirt_color"], (string)helper["language"]);
			h.tutorialDone = true;
			h.starters.Clear();
			_helperId = h.id;
		}

		/// <summary>
		/// The reply text for a call to the game's API, or null for any other address (images, the asset bundle).
		/// </summary>
		public string Handle(string url, Dictionary<string, string> form)
		{
			string path = ApiPath(url);
			if (path == null)
			{
				return null;
			}
			lock (_lock)
			{
				Func<Call, JsonNode> route;
				JsonNode reply = _routes.TryGetValue(path, out route)
					? route(new Call(path, form ?? new Dictionary<string, string>()))
					: Error(kUnknownPath, "unknown path: " + path);
				Save();
				return reply.ToJsonString();
			}
		}

		/// <summary>
		/// Writes the whole state (accounts, friendships, the next ids) to its file when a request has changed it.
		/// </summary>
		void Save()
		{
			string text = JsonSerializer.Serialize(new State
			{
				accounts = _accounts.Values.ToList(), relations = _relations, helperId = _helperId, nextUserId = _nextUserId,
				nextInstanceId = _nextInstanceId, nextTeamId = _nextTeamId, nextStartId = _nextStartId,
			}, StateOptions);
			if (text != _savedState)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(_statePath));
				File.WriteAllText(_statePath, text);
				_savedState = text;
			}
		}

		/// <summary>
		/// "user/login" for SITE_BASE_PATH + "api/user/login" (any http(s) address whose path holds "/api/").
		/// </summary>
		static string ApiPath(string url)
		{
			Uri uri;
			if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri)
				|| (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
			{
				return null;
			}
			string p = uri.AbsolutePath;
			int i = p.IndexOf("/api/", StringComparison.Ordinal);
			return i < 0 ? null : p.Substring(i + 5).Trim('/');
		}

		#region Routes

		void AddRoutes()
		{
			// Open paths: no session needed.
			Open("user/checkVersion", CheckVersion);
			Open("user/getAssetVersion", c => Ok(new JsonObject { ["asset_version"] = (int)_master["asset_version"] }));
			Open("user/login", Login);
			Open("user/create", CreateUser);
			Open("user/deviceTransfer", DeviceTransfer);
			Open("user/checkUserToken", CheckUserToken);
			Open("gacha/list", c => Ok(Clone(_master["gacha_list"])));

			// Session paths: user_id and token must match an account.
			Auth("user/completetutor", CompleteTutorial);
			Auth("user/edit", EditUser);
			Auth("user/updateUserToken", UpdateUserToken);
			Auth("user/updateNotificationToken", Unchanged);
			Auth("user/setteamleader", SetTeamLeader);
			Auth("user/buyinventorysize", Buy);
			Auth("user/buyfriendsize", Buy);
			Auth("user/buyrecoverstamina", Buy);
			Auth("user/getDailyMissionReward", ClaimDailyMission);
			Auth("user/getachievementreward", ClaimAchievement);
			Auth("user/updateUnityAds", c => UserReply(c.acct, new JsonObject { ["result"] = "success" }));
			Auth("team/edit", EditTeam);
			Auth("footballer/sell", SellFootballers);
			Auth("footballer/lock", LockFootballers);
			Auth("footballer/train", TrainFootballer);
			Auth("footballer/evolution", EvolveFootballer);
			Auth("footballer/superTrain", SuperTrain);
			Auth("footballer/superTrainConfirm", ConfirmSuperTrain);
			Auth("mission/start", StartMission);
			Auth("hardMission/start", StartMission);
			Auth("eventMission/start", StartMission);
			Auth("eventMission/unlock", UnlockEventQuest);
			Auth("mission/complete", CompleteMission);
			Auth("hardMission/complete", CompleteMission);
			Auth("eventMission/complete", CompleteMission);
			Auth("mission/continue", ContinueMission);
			Auth("hardMission/continue", ContinueMission);
			Auth("eventMission/continue", ContinueMission);
			Auth("pvp/start", StartPvp);
			Auth("pvp/complete", CompletePvp);
			Auth("pvp/purchaseShopItem", PurchasePvpItem);
			Auth("gacha/draw", DrawGacha);
			Auth("gift/claim", ClaimGifts);
			Auth("core/create", CreateCore);
			Auth("core/equip", EquipCore);
			Auth("payment/verifyReceipt", VerifyReceipt);
			Auth("redeem/redeemgift", RedeemCode);
			Auth("friend/search", SearchFriend);
			Auth("friend/request", RequestFriend);
			Auth("friend/replyrequest", ReplyFriend);
			Auth("friend/remove", RemoveFriend);
			Auth("friend/sendgift", SendFriendGift);
		}

		void Open(string path, Func<Call, JsonNode> handler)
		{
			_routes[path] = handler;
		}

		/// <summary>
		/// The session the game adds to every call: user_id (USER_ID_PREF) and token = MD5("SALT_PREFIX" + pwd +
		/// "SALT_SUFFIX") (src/Request.cs GetBaseParam and GetPassword). A wrong one answers 9.
		/// </summary>
		void Auth(string path, Func<Call, JsonNode> handler)
		{
			_routes[path] = c =>
			{
				Account a;
				if (!_accounts.TryGetValue(c.Int("user_id", -1), out a) || !TokenMatches(a, c.Str("token")))
				{
					return Error(kSessionInvalid, "invalid session");
				}
				c.acct = a;
				RecoverStamina(a);
				return handler(c);
			};
		}

		static bool TokenMatches(Account a, string token)
		{
			return token != null && string.Equals(token, Md5("SALT_PREFIX" + a.pwd + "SALT_SUFFIX"), StringComparison.OrdinalIgnoreCase);
		}

		static string Md5(string text)
		{
			return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
		}

		#endregion

		#region Replies

		static JsonObject Ok(JsonNode data)
		{
			// No error_description on success: user/deviceTransfer counts as done only when it is absent.
			return new JsonObject { ["error_code"] = kOk, ["data"] = data ?? new JsonObject() };
		}

		static JsonObject Error(int code, string description, JsonObject data = null)
		{
			return new JsonObject { ["error_code"] = code, ["error_description"] = description, ["data"] = data ?? new JsonObject() };
		}

		/// <summary>
		/// Success with data.user, the account as it now stands, plus any extra data keys.
		/// </summary>
		JsonObject UserReply(Account a, JsonObject data = null)
		{
			data = data ?? new JsonObject();
			data["user"] = UserJson(a, false);
			return Ok(data);
		}

		JsonNode Unchanged(Call c)
		{
			return UserReply(c.acct);
		}

		/// <summary>
		/// Everything the client keeps (Request.UpdateGameData): sent by login, create and transfer. While the
		/// tutorial runs it adds the tutorial team (instance ids 17, 2, 6, 12, 15, 9, 60, 196 that TeamData(true)
		/// uses) and the three starters CharacterDialog offers.
		/// </summary>
		JsonObject FullData(Account a)
		{
			JsonObject data = new JsonObject { ["user"] = UserJson(a, true) };
			foreach (string key in new[] { "login_reward", "news_arr", "facebook_share_url", "friend_gift_arr", "banner_arr",
				"pvp_shop_item_arr", "chemistry_arr" })
			{
				data[key] = Clone(_master[key]);
			}
			data["login_reward"]["progress"] = a.loginRewardProgress;
			data["daily_mission_arr"] = Clone(a.dailyMissions);
			data["achievement_arr"] = Clone(a.achievements);
			if (!a.tutorialDone)
			{
				data["tutor_team_footballer_arr"] = ToArray(a.tutorialTeam);
				data["reward_list_footballer_arr"] = ToArray(a.starters);
			}
			return data;
		}

		/// <summary>
		/// The `user` object (src/UserData.cs Update). pwd only where the client takes it (login, create, transfer).
		/// </summary>
		JsonObject UserJson(Account a, bool withPwd)
		{
			JsonObject u = (JsonObject)a.user.DeepClone();
			u["user_id"] = a.id;
			if (withPwd)
			{
				u["pwd"] = a.pwd;
			}
			u["transfer_id"] = a.transferId;
			if (a.userToken != null)
			{
				u["user_token"] = a.userToken;
			}
			u["last_login"] = a.lastLogin;
			u["required_exp_to_next_lv"] = ExpToNext((int)u["level"]);
			u["stamina_remain_time"] = (int)u["stamina"] < (int)u["stamina_max"] ? (int)u["stamina_recover_time"] - (Now() - a.staminaAt) : 0;
			u["selected_team"] = a.selectedTeam;
			u["team_leader"] = Clone(Leader(a));
			u["footballer_arr"] = ToArray(a.footballers);
			u["core_arr"] = ToArray(a.cores);
			u["team_arr"] = ToArray(a.teams);
			u["friend_arr"] = FriendArray(a);
			u["rand_friend_arr"] = RandomFriendArray(a);
			u["used_friend_id_arr"] = new JsonArray();
			u["quest_arr"] = Cleared(a, "mission", QuestArray(), "mission_id");
			u["hard_quest_arr"] = Cleared(a, "hardMission", (JsonArray)Clone(_master["hard_quest_arr"]) ?? new JsonArray(), "instance_id");
			u["event_quest_arr"] = EventQuestArray(a);
			u["gift_arr"] = ToArray(a.gifts);
			u["pvp_record"] = PvpRecord(a);
			return u;
		}

		/// <summary>
		/// Stamina comes back one point per stamina_recover_time since it was spent (MainTitle's countdown), up to
		/// stamina_max; at the maximum the clock waits.
		/// </summary>
		void RecoverStamina(Account a)
		{
			int stamina = (int)a.user["stamina"];
			int step = (int)a.user["stamina_recover_time"];
			if (stamina >= (int)a.user["stamina_max"] || step <= 0)
			{
				a.staminaAt = Now();
				return;
			}
			long n = Math.Min((int)a.user["stamina_max"] - stamina, (Now() - a.staminaAt) / step);
			a.user["stamina"] = stamina + (int)n;
			a.staminaAt += n * step;
		}

		/// <summary>
		/// Takes amount of that `user` key (stamina, coin, real_coin, an item, metal); false when the account holds
		/// less.
		/// </summary>
		static bool Spend(Account a, string key, int amount)
		{
			if ((int)a.user[key] < amount)
			{
				return false;
			}
			a.user[key] = (int)a.user[key] - amount;
			return true;
		}

		/// <summary>
		/// A reward line {i, t, a} (RewardData: t 1 a footballer, else an item) added to the account, as a gift's claim
		/// adds it: an item to its count, a footballer as new instances.
		/// </summary>
		void Credit(Account a, JsonNode reward)
		{
			int what = (int)reward["i"];
			int amount = (int)reward["a"];
			string key;
			if ((int)reward["t"] == 1)
			{
				for (int i = 0; i < Math.Max(1, amount) && _footballerRows.ContainsKey(what); i++)
				{
					a.footballers.Add(NewFootballer(what, _nextInstanceId++, a.id));
				}
			}
			else if (ItemKeys.TryGetValue(what, out key))
			{
				a.user[key] = (int)a.user[key] + amount;
			}
		}

		/// <summary>
		/// The fields of an account that another player sees (a friend, a helper, a search result): the `user`
		/// keys FriendData reads, without pwd or the lists.
		/// </summary>
		JsonObject PublicUser(Account o)
		{
			JsonObject u = new JsonObject { ["user_id"] = o.id };
			foreach (string key in new[] { "user_name", "level", "exp", "emblem_id", "shirt_id", "shirt_color", "stamina_max", "team_cost" })
			{
				u[key] = Clone(o.user[key]);
			}
			u["selected_team"] = o.selectedTeam;
			u["team_leader"] = Clone(Leader(o));
			u["pvp_record"] = Clone(o.pvpRecord);
			return u;
		}

		#endregion

		#region Accounts

		Account CreateAccount(string name, int emblem, int shirt, int color, string language)
		{
			JsonObject defaults = (JsonObject)_master["new_account"];
			Account a = new Account();
			a.id = _nextUserId++;
			a.pwd = UniqueHex(16);
			a.transferId = UniqueHex(8);
			a.lastLogin = Now();
			a.user = (JsonObject)defaults["user"].DeepClone();
			a.user["user_name"] = name;
			a.user["emblem_id"] = emblem;
			a.user["shirt_id"] = shirt;
			a.user["shirt_color"] = color;
			a.user["language"] = LanguageCode(language);
			a.pvpRecord = (JsonObject)_master["pvp_record"].DeepClone();
			a.dailyMissions = (JsonArray)_master["daily_mission_arr"].DeepClone();
			a.achievements = (JsonObject)_master["achievement_arr"].DeepClone();

			// The squad and its team: gk, m1..m4 and s1..s3, in the order of new_account.team.footballer_ids.
			JsonObject teamDef = (JsonObject)defaults["team"];
			List<int> ids = ((JsonArray)teamDef["footballer_ids"]).Select(n => (int)n).ToList();
			List<int> instances = new List<int>();
			foreach (int fid in ids)
			{
				JsonObject f = NewFootballer(fid, _nextInstanceId++, a.id);
				a.footballers.Add(f);
				instances.Add((int)f["instance_id"]);
			}
			JsonObject team = new JsonObject { ["team_id"] = _nextTeamId++, ["user_id"] = a.id, ["gk_id"] = instances[0] };
			JsonArray pos = (JsonArray)teamDef["pos"];
			for (int m = 1; m <= 4; m++)
			{
				team["m" + m + "_id"] = instances[m];
				team["m" + m + "_x"] = Clone(pos[m - 1][0]);
				team["m" + m + "_y"] = Clone(pos[m - 1][1]);
			}
			for (int s = 1; s <= 3; s++)
			{
				team["s" + s + "_id"] = instances[4 + s];
				team["s" + s + "_x"] = 0;
				team["s" + s + "_y"] = 0;
			}
			a.teams.Add(team);
			a.selectedTeam = (int)team["team_id"];
			a.leaderId = instances[1];

			// The tutorial match's team: the same footballers under the fixed ids TeamData(true) uses.
			List<int> tutorialIds = ((JsonArray)defaults["tutorial_instance_ids"]).Select(n => (int)n).ToList();
			for (int i = 0; i < tutorialIds.Count && i < ids.Count; i++)
			{
				a.tutorialTeam.Add(NewFootballer(ids[i], tutorialIds[i], a.id));
			}
			foreach (JsonNode fid in (JsonArray)defaults["starters"])
			{
				a.starters.Add(NewFootballer((int)fid, _nextInstanceId++, a.id));
			}
			foreach (JsonNode g in (JsonArray)defaults["gifts"])
			{
				JsonObject gift = (JsonObject)g.DeepClone();
				gift["instance_id"] = _nextInstanceId++;
				gift["user_id"] = a.id.ToString(CultureInfo.InvariantCulture);
				gift["claimed_at"] = 0;
				a.gifts.Add(gift);
			}
			// Starting footballers outside the team (an evolution's material twice and a footballer at its level to
			// evolve, the five parts of a core) and starting cores, worn by nobody, so that those jobs can run.
			foreach (JsonNode e in (JsonArray)defaults["footballers"] ?? new JsonArray())
			{
				JsonObject f = NewFootballer((int)e["footballer_id"], _nextInstanceId++, a.id);
				if (e["level"] != null)
				{
					f["level"] = (int)e["level"];
					f["required_exp_to_next_lv"] = ExpToNext((int)e["level"]);
				}
				// Super-train state (uses earned by appearances, a rolled bonus pending), for the super-train job.
				foreach (string key in new[] { "availabel_train_time", "super_train_data" })
				{
					if (e[key] != null)
					{
						f[key] = e[key].DeepClone();
					}
				}
				a.footballers.Add(f);
			}
			foreach (JsonNode c in (JsonArray)defaults["cores"] ?? new JsonArray())
			{
				JsonObject core = (JsonObject)c.DeepClone();
				core["instance_id"] = _nextInstanceId++;
				core["footballer_instance_id"] = -1;
				a.cores.Add(core);
			}
			_accounts[a.id] = a;
			return a;
		}

		static string LanguageCode(string language)
		{
			string code;
			return language != null && LanguageCodes.TryGetValue(language, out code) ? code : "en";
		}

		JsonObject Leader(Account a)
		{
			JsonObject leader = FindFootballer(a, a.leaderId);
			return leader ?? (a.footballers.Count > 0 ? a.footballers[0] : null);
		}

		static JsonObject FindFootballer(Account a, int instanceId)
		{
			return a.footballers.FirstOrDefault(f => (int)f["instance_id"] == instanceId);
		}

		/// <summary>
		/// The master row of a footballer instance.
		/// </summary>
		JsonObject Row(JsonObject f)
		{
			return _footballerRows[(int)f["footballer_id"]];
		}

		JsonObject SelectedTeam(Account a)
		{
			return a.teams.FirstOrDefault(t => (int)t["team_id"] == a.selectedTeam) ?? a.teams.FirstOrDefault();
		}

		static bool InAnyTeam(Account a, int instanceId)
		{
			foreach (JsonObject t in a.teams)
			{
				foreach (string slot in new[] { "gk_id", "m1_id", "m2_id", "m3_id", "m4_id", "s1_id", "s2_id", "s3_id" })
				{
					if (t[slot] != null && (int)t[slot] == instanceId)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// A footballer instance (src/FootballerData.cs JSON constructor) of a master row: level 1, the row's
		/// stats, its skill at level 1, and the fixed values of footballer_instance in the master data.
		/// </summary>
		JsonObject NewFootballer(int footballerId, int instanceId, int userId)
		{
			JsonObject row = _footballerRows[footballerId];
			JsonObject f = (JsonObject)_master["footballer_instance"].DeepClone();
			f["instance_id"] = instanceId;
			f["footballer_id"] = footballerId;
			f["user_id"] = userId;
			f["level"] = 1;
			f["required_exp_to_next_lv"] = ExpToNext(1);
			foreach (string s in Stats)
			{
				f[s] = Clone(row["max_" + s]);
				f[s + "_add"] = 0;
				f[s + "_core"] = 0;
				f[s + "_trained"] = 0;
			}
			f["breakthrough_data"] = new JsonObject();
			f["playing_style"] = Clone(row["playing_style"]);
			f["teamwork"] = Clone(row["teamwork"]);
			f["attack_direction"] = Clone(row["attack_direction"]);
			f["created_at"] = Now();
			JsonObject skill = (JsonObject)_skillRows[(int)row["skill_id"]].DeepClone();
			skill["lv"] = 1;
			f["skill_data"] = new JsonArray(skill);
			return f;
		}

		int ExpToNext(int level)
		{
			JsonNode n = _master["formula_arr"]["exp_formula"][level.ToString(CultureInfo.InvariantCulture)];
			return n == null ? 0 : (int)n;
		}

		string RandomHex(int length)
		{
			StringBuilder sb = new StringBuilder(length);
			for (int i = 0; i < length; i++)
			{
				sb.Append("0123456789abcdef"[_random.Next(16)]);
			}
			return sb.ToString();
		}

		/// <summary>A password or transfer id that no account holds (the draws start over on every start).</summary>
		string UniqueHex(int length)
		{
			string hex;
			do
			{
				hex = RandomHex(length);
			}
			while (_accounts.Values.Any(o => o.pwd == hex || o.transferId == hex));
			return hex;
		}

		static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		#endregion

		#region user/*

		/// <summary>
		/// DownloadContentScene: the versions and the skill, footballer and formula tables (always sent whole).
		/// </summary>
		JsonNode CheckVersion(Call c)
		{
			return Ok(new JsonObject
			{
				["asset_version"] = Clone(_master["asset_version"]),
				["data_version"] = Clone(_master["data_version"]),
				["skill_arr"] = Clone(_master["skill_arr"]),
				["footballer_arr"] = Clone(_master["footballer_arr"]),
				["formula_arr"] = Clone(_master["formula_arr"]),
			});
		}

		/// <summary>
		/// LandingScene, MainTitle, SettingPage: an unknown user_id answers -1 (no account); a wrong token 9.
		/// </summary>
		JsonNode Login(Call c)
		{
			Account a;
			if (!_accounts.TryGetValue(c.Int("user_id", -1), out a) || a.id == _helperId)
			{
				return Error(kNoAccount, "no account");
			}
			if (!TokenMatches(a, c.Str("token")))
			{
				return Error(kSessionInvalid, "invalid session");
			}
			a.lastLogin = Now();
			RecoverStamina(a);
			JsonObject claimed = ClaimLoginReward(a);
			JsonObject data = FullData(a);
			if (claimed != null)
			{
				data["login_reward"]["claimed_reward_data"] = claimed;
			}
			return Ok(data);
		}

		/// <summary>
		/// The first login of a day (UTC) claims the next day of login_reward.rewards: it is credited to the account
		/// (an item to its count, a footballer as a new instance) and answered as claimed_reward_data, as
		/// DailyLoginData reads it. Later logins that day, and those after the last day, claim and send none.
		/// </summary>
		JsonObject ClaimLoginReward(Account a)
		{
			JsonArray rewards = (JsonArray)_master["login_reward"]["rewards"];
			if (a.loginRewardDay == Now() / 86400 || a.loginRewardProgress >= rewards.Count)
			{
				return null;
			}
			a.loginRewardDay = Now() / 86400;
			JsonNode reward = rewards[a.loginRewardProgress++];
			int id = (int)reward["i"];
			JsonObject claimed = new JsonObject { ["id"] = id };
			if ((int)reward["t"] == 1)
			{
				claimed = NewFootballer(id, _nextInstanceId++, a.id);
				a.footballers.Add(Clone(claimed));
			}
			else
			{
				a.user[ItemKeys[id]] = (int)a.user[ItemKeys[id]] + (int)reward["a"];
			}
			claimed["claimed_reward_type"] = Clone(reward["t"]);
			claimed["claimed_reward_amount"] = Clone(reward["a"]);
			return claimed;
		}

		/// <summary>
		/// CreateConfirmPage: a new account from the name, emblem, kit and language sent.
		/// </summary>
		JsonNode CreateUser(Call c)
		{
			string name = c.Str("user_name");
			if (string.IsNullOrWhiteSpace(name))
			{
				return Error(kNoAccount, "a name is needed");
			}
			Account a = CreateAccount(name, c.Int("emblem_id", 1), c.Int("shirt_id", 1), c.Int("shirt_color", 1), c.Str("language"));
			return Ok(FullData(a));
		}

		/// <summary>
		/// CharacterDialog: the tutorial ends with the starter chosen (select 0-2 of reward_list_footballer_arr).
		/// </summary>
		JsonNode CompleteTutorial(Call c)
		{
			Account a = c.acct;
			int select = c.Int("select", -1);
			if (!a.tutorialDone)
			{
				if (select < 0 || select >= a.starters.Count)
				{
					return Error(kNotAvailable, "no such starter");
				}
				a.footballers.Add(a.starters[select]);
				a.starters.Clear();
				a.tutorialDone = true;
			}
			return UserReply(a, new JsonObject { ["reward_list_footballer_arr"] = new JsonArray() });
		}

		/// <summary>
		/// EditNamePage, EditIconPage, EditSuitPage, SettingPage (language): the profile as sent.
		/// </summary>
		JsonNode EditUser(Call c)
		{
			Account a = c.acct;
			string name = c.Str("user_name");
			if (!string.IsNullOrWhiteSpace(name))
			{
				a.user["user_name"] = name;
			}
			foreach (string key in new[] { "emblem_id", "shirt_id", "shirt_color" })
			{
				int v = c.Int(key, -1);
				if (v >= 0)
				{
					a.user[key] = v;
				}
			}
			if (c.Str("language") != null)
			{
				a.user["language"] = LanguageCode(c.Str("language"));
			}
			return UserReply(a);
		}

		/// <summary>
		/// AccountRetrievePage (user_id + transfer_id) and CreateAccountPage (Facebook: transfer_type 2, transfer_id =
		/// the linked user_token). The account moves to this device: it gets a new pwd, so the old device's token
		/// answers 9 from then on. A wrong pair answers -6.
		/// </summary>
		JsonNode DeviceTransfer(Call c)
		{
			Account a;
			string transferId = c.Str("transfer_id");
			bool byToken = c.Str("transfer_type") == "2";
			if (!_accounts.TryGetValue(c.Int("user_id", -1), out a) || a.id == _helperId || string.IsNullOrEmpty(transferId)
				|| (byToken ? a.userToken != transferId : !string.Equals(a.transferId, transferId, StringComparison.OrdinalIgnoreCase)))
			{
				return Error(kTransferIdInvalid, "transfer id invalid");
			}
			a.pwd = UniqueHex(16);
			a.lastLogin = Now();
			JsonObject data = FullData(a);
			string code = (string)a.user["language"];
			data["language"] = code == "zh-cn" ? "zh-cn" : code == "vn" ? "vn" : "en";
			return Ok(data);
		}

		/// <summary>
		/// CreateAccountPage, SettingPage: result 0 when no account is linked to that sign-in id, else 1 and its user_id.
		/// </summary>
		JsonNode CheckUserToken(Call c)
		{
			string token = c.Str("user_token");
			Account a = _accounts.Values.FirstOrDefault(x => token != null && x.userToken == token);
			return a == null
				? Ok(new JsonObject { ["result"] = 0 })
				: Ok(new JsonObject { ["result"] = 1, ["user_id"] = a.id.ToString(CultureInfo.InvariantCulture) });
		}

		/// <summary>
		/// CharacterDialog, SettingPage: links the sign-in id to this account (taken from any other account).
		/// </summary>
		JsonNode UpdateUserToken(Call c)
		{
			string token = c.Str("user_token");
			if (string.IsNullOrEmpty(token))
			{
				return Error(kNotAvailable, "no token");
			}
			foreach (Account other in _accounts.Values.Where(x => x.userToken == token))
			{
				other.userToken = null;
			}
			c.acct.userToken = token;
			return UserReply(c.acct);
		}

		/// <summary>
		/// ChangeLeaderPage: the leader is one of the account's footballers.
		/// </summary>
		JsonNode SetTeamLeader(Call c)
		{
			int id = c.Int("footballer_instance_id", -1);
			if (FindFootballer(c.acct, id) == null)
			{
				return Error(kNotExist, "no such footballer");
			}
			c.acct.leaderId = id;
			return UserReply(c.acct);
		}

		#endregion

		#region team/*, footballer/*, core/*

		/// <summary>
		/// The team params of TeamData.GetDictParams (team_id, gk_id, m1_id..m4_id, m1_x..m4_y, s1_id..s3_id) written
		/// into that team of the account. Ids must be the account's footballers (0 for an empty substitute slot).
		/// </summary>
		bool ApplyTeamParams(Account a, Call c)
		{
			JsonObject team = a.teams.FirstOrDefault(t => (int)t["team_id"] == c.Int("team_id", -1));
			if (team == null)
			{
				return false;
			}
			List<string> slots = new List<string> { "gk_id", "m1_id", "m2_id", "m3_id", "m4_id", "s1_id", "s2_id", "s3_id" };
			foreach (string slot in slots)
			{
				int id = c.Int(slot, -1);
				if (c.Str(slot) != null && id != 0 && FindFootballer(a, id) == null)
				{
					return false;
				}
			}
			foreach (string slot in slots)
			{
				if (c.Str(slot) != null)
				{
					team[slot] = c.Int(slot, 0);
				}
			}
			foreach (string p in new[] { "m1", "m2", "m3", "m4", "s1", "s2", "s3" })
			{
				foreach (string axis in new[] { "_x", "_y" })
				{
					double v;
					if (double.TryParse(c.Str(p + axis), NumberStyles.Float, CultureInfo.InvariantCulture, out v))
					{
						team[p + axis] = v;
					}
				}
			}
			return true;
		}

		JsonNode EditTeam(Call c)
		{
			return ApplyTeamParams(c.acct, c) ? UserReply(c.acct) : Error(kNotAvailable, "not a team of this account");
		}

		/// <summary>
		/// TeamSellPage: the footballers leave the account and their sell_price is paid. A footballer in a team,
		/// the leader, a locked one or an unknown id refuses the whole sale.
		/// </summary>
		JsonNode SellFootballers(Call c)
		{
			Account a = c.acct;
			List<int> ids = c.Ids("instance_ids");
			List<JsonObject> sold = new List<JsonObject>();
			foreach (int id in ids.Distinct())
			{
				JsonObject f = FindFootballer(a, id);
				if (f == null || InAnyTeam(a, id) || id == a.leaderId || (int)f["is_lock"] != 0)
				{
					return Error(kNotAvailable, "footballer " + id + " cannot be sold");
				}
				sold.Add(f);
			}
			foreach (JsonObject f in sold)
			{
				a.footballers.Remove(f);
				a.user["coin"] = (int)a.user["coin"] + (int)f["sell_price"];
			}
			return UserReply(a);
		}

		/// <summary>
		/// TeamViewPage: footballer_ids lists the footballers whose lock the player switched.
		/// </summary>
		JsonNode LockFootballers(Call c)
		{
			foreach (int id in c.Ids("footballer_ids").Distinct())
			{
				JsonObject f = FindFootballer(c.acct, id);
				if (f != null)
				{
					f["is_lock"] = (int)f["is_lock"] == 0 ? 1 : 0;
				}
			}
			return UserReply(c.acct);
		}

		/// <summary>
		/// TrainPage: as the page shows, the materials (resource_instance_id, none in a team) give exp_value x their
		/// level and cost 100 x the footballer's level each; they are used up and the footballer levels by the exp
		/// formula up to its max_level. level_up_info holds the footballer at each level the bar fills, then as it
		/// ends (LevelUpPage).
		/// </summary>
		JsonNode TrainFootballer(Call c)
		{
			Account a = c.acct;
			JsonObject f = FindFootballer(a, c.Int("footballer_instance_id", -1));
			List<JsonObject> materials = c.Ids("resource_instance_id").Distinct().Select(id => FindFootballer(a, id)).ToList();
			if (f == null || materials.Count == 0 || materials.Any(m => m == null || m == f || InAnyTeam(a, (int)m["instance_id"])))
			{
				return Error(kNotExist, "no such footballer or material");
			}
			if (!Spend(a, "coin", 100 * (int)f["level"] * materials.Count))
			{
				return Error(kLacking, "not enough coins");
			}
			JsonObject before = Clone(f);
			int maxLevel = (int)Row(f)["max_level"];
			int level = (int)f["level"];
			int exp = (int)f["exp"] + materials.Sum(m => (int)Row(m)["exp_value"] * (int)m["level"]);
			JsonArray levels = new JsonArray();
			for (; level < maxLevel && exp >= ExpToNext(level); level++)
			{
				JsonObject full = Clone(f);
				full["level"] = level;
				full["exp"] = ExpToNext(level);
				full["required_exp_to_next_lv"] = ExpToNext(level);
				levels.Add(full);
				exp -= ExpToNext(level);
			}
			f["level"] = level;
			f["exp"] = level < maxLevel ? exp : 0;
			f["required_exp_to_next_lv"] = ExpToNext(level);
			levels.Add(Clone(f));
			foreach (JsonObject m in materials)
			{
				a.footballers.Remove(m);
			}
			return UserReply(a, new JsonObject
			{
				["train_data"] = new JsonObject
				{
					["level_up_info"] = levels,
					["original_footballer_instance"] = before,
					["footballer_instance"] = Clone(f),
					["breakthroght"] = 0,
					["success_level"] = 0,
				},
			});
		}

		/// <summary>
		/// EvoDetailPage: the footballer becomes its master row's evolution_to (the tutorial's step 8 looks for the
		/// evolved starter), a fresh level-1 record under the same instance id that keeps its lock and core, and
		/// the materials sent (resource_instance_id) are used up, and the coins the page shows are paid (100 x
		/// max_level x each evolution_resources amount). A row without evolution_to comes back as it was.
		/// </summary>
		JsonNode EvolveFootballer(Call c)
		{
			Account a = c.acct;
			JsonObject f = FindFootballer(a, c.Int("footballer_instance_id", -1));
			if (f == null)
			{
				return Error(kNotExist, "no such footballer");
			}
			JsonObject after = f;
			JsonObject row = Row(f);
			int to = (int)row["evolution_to"];
			if (to != 0 && _footballerRows.ContainsKey(to))
			{
				int coins = ((JsonObject)row["evolution_resources"]).Sum(r => 100 * (int)row["max_level"] * int.Parse((string)r.Value, CultureInfo.InvariantCulture));
				if (!Spend(a, "coin", coins))
				{
					return Error(kLacking, "not enough coins");
				}
				after = NewFootballer(to, (int)f["instance_id"], a.id);
				after["is_lock"] = Clone(f["is_lock"]);
				after["core_instance_id"] = Clone(f["core_instance_id"]);
				a.footballers[a.footballers.IndexOf(f)] = after;
				foreach (int id in c.Ids("resource_instance_id"))
				{
					JsonObject m = FindFootballer(a, id);
					if (m != null && m != after)
					{
						a.footballers.Remove(m);
					}
				}
			}
			return UserReply(a, new JsonObject
			{
				["evo_data"] = new JsonObject { ["original_footballer_instance"] = Clone(f), ["footballer_instance"] = Clone(after) },
			});
		}

		/// <summary>
		/// SuperTrainPage: the cost the page shows (super_train_cost_formula by the times trained) is paid and each
		/// stat gets a signed roll within super_train_range, pending (super_train_data) until confirmed.
		/// </summary>
		JsonNode SuperTrain(Call c)
		{
			Account a = c.acct;
			JsonObject f = FindFootballer(a, c.Int("footballer_instance_id", -1));
			if (f == null || (int)f["trained_time"] >= (int)f["availabel_train_time"])
			{
				return Error(kNotExist, "no super training left");
			}
			JsonArray costs = (JsonArray)_master["formula_arr"]["super_train_cost_formula"];
			if (!Spend(a, "coin", (int)costs[Math.Min((int)f["trained_time"], costs.Count - 1)]))
			{
				return Error(kLacking, "not enough coins");
			}
			int range = (int)_master["super_train_range"];
			JsonObject roll = new JsonObject();
			foreach (string s in Stats)
			{
				roll[s + "_train"] = _random.Next(-range, range + 1);
			}
			f["super_train_data"] = roll;
			return UserReply(a);
		}

		/// <summary>
		/// SuperTrainPage: the pending roll is added to the stats' _trained values and counts one training used.
		/// </summary>
		JsonNode ConfirmSuperTrain(Call c)
		{
			JsonObject f = FindFootballer(c.acct, c.Int("footballer_instance_id", -1));
			if (f == null || f["super_train_data"] == null || (int)f["trained_time"] >= (int)f["availabel_train_time"])
			{
				return Error(kNotExist, "no pending super training");
			}
			foreach (string s in Stats)
			{
				f[s + "_trained"] = (int)f[s + "_trained"] + ((int?)f["super_train_data"][s + "_train"] ?? 0);
			}
			f.Remove("super_train_data");
			f["trained_time"] = (int)f["trained_time"] + 1;
			return UserReply(c.acct);
		}

		/// <summary>
		/// CoreCombinePage: five parts (PARTS_A..E) are used up for the coins the page shows by their rarity, and make
		/// a new core (master created_core) worn by nobody that adds what the parts add, each stat summed.
		/// </summary>
		JsonNode CreateCore(Call c)
		{
			Account a = c.acct;
			List<JsonObject> parts = c.Ids("resource_instance_id").Distinct().Select(id => FindFootballer(a, id)).ToList();
			if (parts.Count != 5 || parts.Any(p => p == null || !((string)Row(p)["display_position"]).StartsWith("PARTS_", StringComparison.Ordinal)))
			{
				return Error(kNotExist, "five parts are needed");
			}
			if (!Spend(a, "coin", parts.Sum(p => CorePartCoins[Math.Min((int)Row(p)["rarity"], 5)])))
			{
				return Error(kLacking, "not enough coins");
			}
			JsonObject core = Clone((JsonObject)_master["created_core"]);
			core["instance_id"] = _nextInstanceId++;
			core["footballer_instance_id"] = -1;
			foreach (string s in Stats)
			{
				int sum = parts.Sum(p => Math.Max(0, (int)p[s] + (int)p[s + "_add"] + (int)p[s + "_core"] + (int)p[s + "_trained"]));
				if (sum > 0)
				{
					core[s] = sum;
				}
			}
			a.cores.Add(core);
			foreach (JsonObject p in parts)
			{
				a.footballers.Remove(p);
			}
			return UserReply(a, new JsonObject { ["core_data"] = Clone(core) });
		}

		/// <summary>
		/// CoreSelectFootballerPage: the core is worn by that footballer (and by nobody else); the footballer's
		/// core_instance_id follows (src/CoreData.cs keys: instance_id, footballer_instance_id).
		/// </summary>
		JsonNode EquipCore(Call c)
		{
			Account a = c.acct;
			JsonObject f = FindFootballer(a, c.Int("footballer_instance_id", -1));
			JsonObject core = a.cores.FirstOrDefault(x => (int)x["instance_id"] == c.Int("core_instance_id", -1));
			if (f == null || core == null)
			{
				return Error(kNotExist, "no such footballer or core");
			}
			int fid = (int)f["instance_id"];
			int coreId = (int)core["instance_id"];
			foreach (JsonObject other in a.cores)
			{
				if (other["footballer_instance_id"] != null && (int)other["footballer_instance_id"] == fid)
				{
					other["footballer_instance_id"] = -1;
				}
			}
			foreach (JsonObject other in a.footballers)
			{
				if ((int)other["core_instance_id"] == coreId)
				{
					other["core_instance_id"] = -1;
				}
			}
			core["footballer_instance_id"] = fid;
			f["core_instance_id"] = coreId;
			return UserReply(a);
		}

		#endregion

		#region Missions and PvP

		/// <summary>
		/// quest_arr of the master data in the form QuestData reads; a mission's instance id is its mission id.
		/// Every reward still carries "r" (none claimed) until Cleared takes it off a won mission's rewards.
		/// </summary>
		JsonArray QuestArray()
		{
			JsonArray quests = new JsonArray();
			foreach (JsonNode q in (JsonArray)_master["quest_arr"])
			{
				JsonArray missions = new JsonArray();
				foreach (JsonNode m in (JsonArray)q["missions"])
				{
					missions.Add(new JsonObject
					{
						["instance_id"] = Clone(m["mission_id"]),
						["mission_id"] = Clone(m["mission_id"]),
						["key_title"] = Clone(m["key_title"]),
						["required_stamina"] = Clone(m["required_stamina"]),
						["reward_data"] = Clone(m["reward_data"]),
					});
				}
				JsonObject complete = (JsonObject)q["reward_complete"].DeepClone();
				JsonObject clear = (JsonObject)q["reward_clear"].DeepClone();
				complete["g"] = 0;
				clear["g"] = 0;
				quests.Add(new JsonObject
				{
					["quest_id"] = Clone(q["quest_id"]),
					["instance_id"] = Clone(q["quest_id"]),
					["key_title"] = Clone(q["key_title"]),
					["banner_url"] = Clone(q["banner_url"]),
					["reward_complete"] = complete,
					["reward_clear"] = clear,
					["mission_arr"] = missions,
				});
			}
			return quests;
		}

		/// <summary>
		/// The account's own quest state: the rewards of the missions it has won lose their "r" (claimed), so that
		/// QuestData opens the next mission (the first one with no claimed reward).
		/// </summary>
		static JsonArray Cleared(Account a, string kind, JsonArray quests, string idKey)
		{
			foreach (JsonNode m in quests.SelectMany(q => (JsonArray)q["mission_arr"]))
			{
				if (a.cleared.Contains(kind + ":" + (int)m[idKey]))
				{
					foreach (JsonNode r in (JsonArray)m["reward_data"])
					{
						((JsonObject)r).Remove("r");
					}
				}
			}
			return quests;
		}

		/// <summary>
		/// A master mission by kind (the path's first part) and id: quests' missions by mission id, hard quests' by
		/// instance id, event quests' (master event_quest_arr, as EventQuestData reads it) by mission id.
		/// </summary>
		JsonObject FindMission(string kind, int id)
		{
			string[] where = kind == "hardMission" ? new[] { "hard_quest_arr", "mission_arr", "instance_id" }
				: kind == "eventMission" ? new[] { "event_quest_arr", "mission_arr", "mission_id" } : new[] { "quest_arr", "missions", "mission_id" };
			return ((JsonArray)_master[where[0]] ?? new JsonArray()).SelectMany(q => (JsonArray)q[where[1]])
				.FirstOrDefault(m => (int)m[where[2]] == id) as JsonObject;
		}

		/// <summary>
		/// PrematchEditTeamPage: the team params are saved, and the reply holds the mission (MissionData: the
		/// opponents as footballer instances of the master rows), the team as saved and the helper's footballer.
		/// The mission's required_stamina is spent; reward_array gives each goal's ball one of the mission's rewards
		/// (MatchScene reads the index of goal n at n - 1).
		/// </summary>
		JsonNode StartMission(Call c)
		{
			Account a = c.acct;
			string kind = c.path.Split('/')[0];
			int id = c.Int(kind == "eventMission" ? "mission_id" : "mission_instance_id", -1);
			JsonObject m = FindMission(kind, id);
			if (m == null)
			{
				return Error(kNotAvailable, "no such mission");
			}
			if (!ApplyTeamParams(a, c))
			{
				return Error(kNotAvailable, "not a team of this account");
			}
			if (!Spend(a, "stamina", (int)m["required_stamina"]))
			{
				return Error(kLacking, "not enough stamina");
			}
			int startId = _nextStartId++;
			a.starts[startId] = kind + ":" + id;
			JsonArray teams = new JsonArray();
			foreach (JsonNode t in (JsonArray)m["team"])
			{
				teams.Add(OpponentTeam((JsonObject)t));
			}
			JsonObject mission = new JsonObject
			{
				["key_title"] = Clone(m["key_title"]),
				["mission_id"] = Clone(m["mission_id"]),
				["required_stamina"] = Clone(m["required_stamina"]),
				["reward_money"] = Clone(m["reward_money"]),
				["reward_exp"] = Clone(m["reward_exp"]),
				["mission_start_id"] = startId,
				["reward_data"] = Clone(m["reward_data"]),
				["team"] = teams,
			};
			if (m["hard_mission_id"] != null)
			{
				// A hard mission is told by its hard_mission_id and carries its conditions (MissionData).
				mission.Remove("mission_id");
				mission["hard_mission_id"] = Clone(m["hard_mission_id"]);
				mission["condition"] = Clone(m["condition"]);
			}
			JsonObject team = a.teams.First(t => (int)t["team_id"] == c.Int("team_id", -1));
			return UserReply(a, new JsonObject
			{
				["mission"] = mission,
				["mission_team_data"] = new JsonObject
				{
					["team"] = Clone(team),
					["friend_footballer"] = HelperFootballer(c.Int("friend_id", -1), c.Int("friend_footballer_instance_id", -1)),
				},
				["reward_array"] = new JsonArray(Enumerable.Range(0, ((JsonArray)m["reward_data"]).Count).Select(i => (JsonNode)i).ToArray()),
			});
		}

		/// <summary>
		/// The footballer lent by the chosen helper: that account's footballer, else its leader; for a helper that is
		/// not an account here (the tutorial's TempFriendData) the built-in helper's leader under the id sent.
		/// </summary>
		JsonObject HelperFootballer(int friendId, int instanceId)
		{
			Account o;
			if (_accounts.TryGetValue(friendId, out o))
			{
				return Clone(FindFootballer(o, instanceId) ?? Leader(o));
			}
			JsonObject f = Clone(Leader(_accounts[_helperId]));
			f["instance_id"] = instanceId;
			f["user_id"] = friendId;
			return f;
		}

		/// <summary>
		/// A mission team of the master data (gk, m = four footballer ids, pos) in MissionTeamData form.
		/// </summary>
		JsonObject OpponentTeam(JsonObject def)
		{
			JsonObject t = new JsonObject
			{
				["key_team_name"] = Clone(def["key_team_name"]),
				["team_icon"] = Clone(def["team_icon"]),
				["shirt_id"] = Clone(def["shirt_id"]),
				["shirt_color"] = Clone(def["shirt_color"]),
				["footballer_gk"] = NewFootballer((int)def["gk"], _nextInstanceId++, 0),
			};
			for (int i = 1; i <= 4; i++)
			{
				t["footballer_m" + i] = NewFootballer((int)def["m"][i - 1], _nextInstanceId++, 0);
				t["m" + i + "_x"] = Clone(def["pos"][i - 1][0]);
				t["m" + i + "_y"] = Clone(def["pos"][i - 1][1]);
			}
			return t;
		}

		/// <summary>
		/// Another account's selected team as a mission team (PvP opponents: pvp_record.match_data, pvp/start).
		/// </summary>
		JsonObject AccountTeam(Account o)
		{
			JsonObject team = SelectedTeam(o);
			JsonObject t = new JsonObject
			{
				["team_name"] = Clone(o.user["user_name"]),
				["team_icon"] = Clone(o.user["emblem_id"]),
				["shirt_id"] = Clone(o.user["shirt_id"]),
				["shirt_color"] = Clone(o.user["shirt_color"]),
				["footballer_gk"] = Clone(FindFootballer(o, (int)team["gk_id"])),
			};
			for (int i = 1; i <= 4; i++)
			{
				t["footballer_m" + i] = Clone(FindFootballer(o, (int)team["m" + i + "_id"]));
				t["m" + i + "_x"] = Clone(team["m" + i + "_x"]);
				t["m" + i + "_y"] = Clone(team["m" + i + "_y"]);
			}
			return t;
		}

		IEnumerable<Account> PvpOpponents(Account a)
		{
			return _accounts.Values.Where(o => o.id != a.id && o.tutorialDone).OrderBy(o => o.id).Take(3);
		}

		/// <summary>
		/// user.pvp_record: the account's division and points (master pvp_record) and, as the match list, up to three
		/// other accounts with the result against each (0 still to play).
		/// </summary>
		JsonObject PvpRecord(Account a)
		{
			JsonObject r = (JsonObject)a.pvpRecord.DeepClone();
			JsonArray list = new JsonArray();
			foreach (Account o in PvpOpponents(a))
			{
				int result;
				list.Add(new JsonObject
				{
					["s"] = a.pvpResults.TryGetValue(o.id, out result) ? result : 0,
					["d"] = new JsonObject
					{
						["user_id"] = o.id,
						["user_name"] = Clone(o.user["user_name"]),
						["level"] = Clone(o.user["level"]),
						["emblem_id"] = Clone(o.user["emblem_id"]),
						["team_data"] = AccountTeam(o),
					},
				});
			}
			r["match_data"] = new JsonObject { ["status"] = 0, ["data"] = list };
			return r;
		}

		/// <summary>
		/// PvpMatchPage: the selected team's params are saved; the mission's opponent is oppo_id (-1, the play-off:
		/// the first of the list); pvp_record.required_stamina is spent.
		/// </summary>
		JsonNode StartPvp(Call c)
		{
			Account a = c.acct;
			int oppoId = c.Int("oppo_id", -1);
			Account o = oppoId == -1 ? PvpOpponents(a).FirstOrDefault() : PvpOpponents(a).FirstOrDefault(x => x.id == oppoId);
			if (o == null)
			{
				return Error(kNotExist, "no such opponent");
			}
			if (c.Str("team_id") != null && !ApplyTeamParams(a, c))
			{
				return Error(kNotAvailable, "not a team of this account");
			}
			if (!Spend(a, "stamina", (int)a.pvpRecord["required_stamina"]))
			{
				return Error(kLacking, "not enough stamina");
			}
			a.starts[_nextStartId] = "pvp:" + o.id;
			JsonObject mission = new JsonObject
			{
				["title"] = Clone(o.user["user_name"]),
				["mission_id"] = 0,
				["required_stamina"] = Clone(a.pvpRecord["required_stamina"]),
				["reward_money"] = 0,
				["reward_exp"] = 0,
				["mission_start_id"] = _nextStartId++,
				["reward_data"] = new JsonArray(),
				["team"] = new JsonArray(AccountTeam(o)),
			};
			return UserReply(a, new JsonObject { ["mission"] = mission, ["reward_array"] = new JsonArray() });
		}

		/// <summary>
		/// reward_data of a finished match (PostMatchScene): the items won (indexes into the mission's reward_data),
		/// the exp and coins, and the level bands the exp runs through: one a level, by the exp formula
		/// (exp_formula[level] to the next level; req -1 at the last level).
		/// </summary>
		JsonObject RewardData(Account a, int exp, int coin, JsonArray items)
		{
			JsonArray bands = new JsonArray();
			int level = (int)a.user["level"];
			int from = (int)a.user["exp"];
			for (int gain = exp; ; level++)
			{
				int req = ExpToNext(level);
				bool up = req > 0 && from + gain >= req;
				int to = up ? req : req > 0 ? from + gain : from;
				bands.Add(new JsonObject
				{
					["from"] = from,
					["to"] = to,
					["req"] = req > 0 ? req : -1,
					["stamina_f"] = Clone(a.user["stamina_max"]),
					["teamcost_f"] = Clone(a.user["team_cost"]),
					["stamina_t"] = Clone(a.user["stamina_max"]),
					["teamcost_t"] = Clone(a.user["team_cost"]),
					["lv"] = level,
				});
				if (!up)
				{
					from = to;
					break;
				}
				gain -= req - from;
				from = 0;
			}
			a.user["level"] = level;
			a.user["exp"] = from;
			a.user["coin"] = (int)a.user["coin"] + coin;
			return new JsonObject { ["item"] = items, ["levelup_exp_arr"] = bands, ["super_train_data"] = new JsonObject(), ["exp"] = exp, ["coin"] = coin };
		}

		/// <summary>
		/// The match started under this request's mission_start_id (event_mission_start_id), taken off the open
		/// starts; null when there is none.
		/// </summary>
		static string TakeStart(Call c)
		{
			string key;
			int id = c.Int(c.path.StartsWith("eventMission") ? "event_mission_start_id" : "mission_start_id", -1);
			return c.acct.starts.Remove(id, out key) ? key : null;
		}

		/// <summary>
		/// The result from the last of the scores sent (s1, s2: a resumed match's scores, comma separated):
		/// 3 a win, 2 a draw, 1 a loss (PvP match_data's s).
		/// </summary>
		static int Result(Call c)
		{
			int s1 = c.Last("s1");
			int s2 = c.Last("s2");
			return s1 > s2 ? 3 : s1 == s2 ? 2 : 1;
		}

		/// <summary>
		/// PostMatchScene: a win adds the mission's reward_money and reward_exp; the first win also credits its
		/// rewards, claims them in the account's quest state (the next mission opens: unlock_mission 1). A draw or
		/// a loss gains nothing.
		/// </summary>
		JsonNode CompleteMission(Call c)
		{
			Account a = c.acct;
			string key = TakeStart(c);
			if (key == null || key.StartsWith("pvp:"))
			{
				return Error(kNotExist, "no such match");
			}
			bool win = Result(c) == 3;
			JsonObject m = FindMission(key.Split(':')[0], int.Parse(key.Split(':')[1]));
			JsonArray items = new JsonArray();
			bool first = win && a.cleared.Add(key);
			JsonArray rewards = (JsonArray)m["reward_data"];
			for (int i = 0; first && i < rewards.Count; i++)
			{
				Credit(a, rewards[i]);
				items.Add(i);
			}
			JsonObject reward = RewardData(a, win ? (int)m["reward_exp"] : 0, win ? (int)m["reward_money"] : 0, items);
			return UserReply(a, new JsonObject { ["reward_data"] = reward, ["unlock_mission"] = first ? 1 : 0 });
		}

		/// <summary>
		/// PostMatchScene: the result against the opponent is kept (their row's s), and the points of master
		/// pvp_points for it are added; reaching max_point moves up a division with the rest of the points.
		/// </summary>
		JsonNode CompletePvp(Call c)
		{
			Account a = c.acct;
			string key = TakeStart(c);
			if (key == null || !key.StartsWith("pvp:"))
			{
				return Error(kNotExist, "no such match");
			}
			int result = Result(c);
			a.pvpResults[int.Parse(key.Substring(4))] = result;
			JsonObject r = a.pvpRecord;
			JsonObject mission = new JsonObject
			{
				["reward_data"] = RewardData(a, 0, 0, new JsonArray()),
				["old_point"] = Clone(r["point"]),
				["old_division"] = Clone(r["division"]),
			};
			int point = (int)r["point"] + (int)_master["pvp_points"][result.ToString(CultureInfo.InvariantCulture)];
			if (point >= (int)r["max_point"])
			{
				point -= (int)r["max_point"];
				r["division"] = (int)r["division"] + 1;
			}
			r["point"] = point;
			mission["new_point"] = point;
			mission["new_division"] = Clone(r["division"]);
			mission["new_status"] = 0;
			return UserReply(a, new JsonObject { ["mission"] = mission });
		}

		/// <summary>
		/// MatchInfo: a continue costs a continue coupon (use_item 1) or one real coin (0).
		/// </summary>
		JsonNode ContinueMission(Call c)
		{
			return Spend(c.acct, c.Str("use_item") == "1" ? "continue_coupon" : "real_coin", 1)
				? UserReply(c.acct) : Error(kLacking, "nothing to pay the continue with");
		}

		/// <summary>
		/// PvpShopItem: the item's price (real_price where it differs from original_price) in metal; the item, or
		/// the footballer, delivered amount times.
		/// </summary>
		JsonNode PurchasePvpItem(Call c)
		{
			Account a = c.acct;
			JsonNode item = ((JsonArray)_master["pvp_shop_item_arr"]).FirstOrDefault(x => (int)x["id"] == c.Int("pvp_shop_item_id", -1));
			if (item == null)
			{
				return Error(kNotExist, "no such item");
			}
			if (!Spend(a, "metal", (int)item["real_price"] != (int)item["original_price"] ? (int)item["real_price"] : (int)item["original_price"]))
			{
				return Error(kLacking, "not enough metal");
			}
			bool footballer = (string)item["item_type"] == "footballer";
			Credit(a, new JsonObject { ["i"] = footballer ? Clone(item["footballer"]["footballer_id"]) : Clone(item["item_id"]), ["t"] = footballer ? 1 : 2, ["a"] = Clone(item["amount"]) });
			return UserReply(a);
		}

		/// <summary>
		/// event_quest_arr: the master event quests, each with unlock_remain_time, the seconds its unlock has left (-1
		/// while locked).
		/// </summary>
		JsonArray EventQuestArray(Account a)
		{
			JsonArray list = new JsonArray();
			foreach (JsonNode q in (JsonArray)_master["event_quest_arr"])
			{
				JsonObject e = (JsonObject)q.DeepClone();
				long until;
				e["unlock_remain_time"] = a.eventUnlocks.TryGetValue((int)q["id"], out until) && until > Now() ? until - Now() : -1;
				list.Add(e);
			}
			return list;
		}

		/// <summary>
		/// QuestPage: the event quest opens for the hours of the type sent (unlock_hours): "free" once
		/// (user.free_unlock), keyN for N keys.
		/// </summary>
		JsonNode UnlockEventQuest(Call c)
		{
			Account a = c.acct;
			string type = c.Str("type") ?? string.Empty;
			JsonNode quest = ((JsonArray)_master["event_quest_arr"]).FirstOrDefault(q => (int)q["id"] == c.Int("quest_id", -1));
			JsonNode hours = quest == null ? null : quest["unlock_hours"][type];
			if (hours == null)
			{
				return Error(kNotExist, "no such event quest or unlock");
			}
			if (type == "free" ? !(bool)a.user["free_unlock"] : !Spend(a, "key", int.Parse(type.Substring(3), CultureInfo.InvariantCulture)))
			{
				return Error(kLacking, "no free unlock or not enough keys");
			}
			if (type == "free")
			{
				a.user["free_unlock"] = false;
			}
			a.eventUnlocks[(int)quest["id"]] = Now() + 3600 * (int)hours;
			return UserReply(a);
		}

		#endregion

		#region Purchases

		/// <summary>
		/// ShopPage, MainScene, AddFriendPage, PostMatchScene, MissionPage, PvpMatchPage: one item (use_item 1: its
		/// add_inventory_size, add_friend_size or stamina_recover) or one real coin (-1) buys inventory or friend
		/// slots (master size_step more) or fills stamina to stamina_max.
		/// </summary>
		JsonNode Buy(Call c)
		{
			Account a = c.acct;
			string size = c.path == "user/buyinventorysize" ? "inventory_size" : c.path == "user/buyfriendsize" ? "friend_size" : null;
			if (!Spend(a, c.Str("use_item") == "1" ? (size == null ? "stamina_recover" : "add_" + size) : "real_coin", 1))
			{
				return Error(kLacking, "nothing to pay with");
			}
			if (size == null)
			{
				a.user["stamina"] = Math.Max((int)a.user["stamina"], (int)a.user["stamina_max"]);
			}
			else
			{
				a.user[size] = (int)a.user[size] + (int)_master["size_step"][size];
			}
			return UserReply(a);
		}

		/// <summary>
		/// IAPManager: a Google Play receipt (recepit_data, the purchase JSON, URL-escaped) checks out when item_code
		/// is a product of master products, its orderId is transaction_id and a signature is there. The first use of
		/// a transaction credits the product's real coins; a repeat credits nothing. A bad receipt answers -11.
		/// </summary>
		JsonNode VerifyReceipt(Call c)
		{
			Account a = c.acct;
			JsonNode coins = _master["products"][c.Str("item_code") ?? ""];
			JsonObject receipt = null;
			try
			{
				receipt = JsonNode.Parse(Uri.UnescapeDataString(c.Str("recepit_data") ?? "")) as JsonObject;
			}
			catch (System.Text.Json.JsonException)
			{
			}
			string transaction = c.Str("transaction_id");
			if (coins == null || receipt == null || string.IsNullOrEmpty(transaction) || receipt["orderId"]?.ToString() != transaction
				|| string.IsNullOrEmpty(c.Str("signature")))
			{
				return Error(kBadReceipt, "receipt not valid");
			}
			if (a.transactions.Add(transaction))
			{
				a.user["real_coin"] = (int)a.user["real_coin"] + (int)coins;
			}
			return UserReply(a);
		}

		#endregion

		#region Shop

		/// <summary>
		/// GachaItem, GachaItem2: the row require[gacha_idx] (t the currency, a the price of g draws; a friend draw
		/// sends no_of_draw) is paid, and that many footballers drawn at random from the gacha's pool join the
		/// account; gacha_data holds them.
		/// </summary>
		JsonNode DrawGacha(Call c)
		{
			Account a = c.acct;
			JsonNode gacha = ((JsonArray)_master["gacha_list"]).FirstOrDefault(g => (int)g["id"] == c.Int("gacha_id", -1));
			int idx = c.Int("gacha_idx", -1);
			if (gacha == null || idx < 0 || idx >= ((JsonArray)gacha["require"]).Count)
			{
				return Error(kNotExist, "no such gacha");
			}
			JsonNode row = gacha["require"][idx];
			int draws = Math.Min(c.Int("no_of_draw", (int)row["g"]), 10);
			if (draws < 1 || !Spend(a, GachaPayKeys[(int)row["t"]], (int)row["a"] * draws / (int)row["g"]))
			{
				return Error(kLacking, "not enough to pay the draw");
			}
			JsonArray pool = (JsonArray)gacha["pool"];
			JsonArray drawn = new JsonArray();
			for (int i = 0; i < draws; i++)
			{
				JsonObject f = NewFootballer((int)pool[_random.Next(pool.Count)], _nextInstanceId++, a.id);
				a.footballers.Add(f);
				drawn.Add(Clone(f));
			}
			return UserReply(a, new JsonObject { ["gacha_data"] = drawn });
		}

		#endregion

		#region Gifts and friends

		/// <summary>
		/// MailItem, MailPage: gift_id is one gift instance id or a csv of them; each gift is removed and what it
		/// holds is added (an item to its count, a footballer as a new instance).
		/// </summary>
		JsonNode ClaimGifts(Call c)
		{
			Account a = c.acct;
			foreach (int id in c.Ids("gift_id").Distinct())
			{
				JsonObject gift = a.gifts.FirstOrDefault(g => (int)g["instance_id"] == id);
				if (gift == null)
				{
					continue;
				}
				a.gifts.Remove(gift);
				Credit(a, new JsonObject { ["i"] = Clone(gift["gift_id"]), ["t"] = (string)gift["type"] == "footballer" ? 1 : 2, ["a"] = Clone(gift["amount"]) });
			}
			return UserReply(a);
		}

		/// <summary>
		/// A daily mission's reward claimed: that mission leaves the account's list and its reward_data is credited.
		/// </summary>
		JsonNode ClaimDailyMission(Call c)
		{
			int id = c.Int("daily_mission_id", -1);
			JsonNode m = c.acct.dailyMissions.FirstOrDefault(n => (int)n["daily_mission_id"] == id);
			if (m != null)
			{
				c.acct.dailyMissions.Remove(m);
				foreach (JsonNode r in (JsonArray)m["reward_data"])
				{
					Credit(c.acct, r);
				}
			}
			return UserReply(c.acct, new JsonObject { ["daily_mission_arr"] = Clone(c.acct.dailyMissions) });
		}

		/// <summary>
		/// An achievement's reward claimed: it moves from achievement_arr.progress to .complete; its reward_data is
		/// credited.
		/// </summary>
		JsonNode ClaimAchievement(Call c)
		{
			int id = c.Int("achievement_id", -1);
			JsonArray progress = (JsonArray)c.acct.achievements["progress"];
			JsonNode m = progress.FirstOrDefault(n => (int)n["achievement_id"] == id);
			if (m != null)
			{
				progress.Remove(m);
				((JsonArray)c.acct.achievements["complete"]).Add(m);
				foreach (JsonNode r in (JsonArray)m["reward_data"])
				{
					Credit(c.acct, r);
				}
			}
			return UserReply(c.acct, new JsonObject { ["achievement_arr"] = Clone(c.acct.achievements) });
		}

		/// <summary>
		/// PopupRedeemCode: a code of redeem_codes puts its gift in the account's mail (reason 13, a redeem code),
		/// once an account; -4 for a code not in the table, -10 for one this account has used.
		/// </summary>
		JsonNode RedeemCode(Call c)
		{
			string code = c.Str("redeem_code") ?? string.Empty;
			JsonNode gift = ((JsonObject)_master["redeem_codes"])[code];
			if (gift == null)
			{
				return Error(kNotExist, "no such code");
			}
			if (!c.acct.redeemedCodes.Add(code))
			{
				return Error(kCodeUsed, "code already used");
			}
			JsonObject g = (JsonObject)gift.DeepClone();
			g["instance_id"] = _nextInstanceId++;
			g["user_id"] = c.acct.id.ToString(CultureInfo.InvariantCulture);
			g["claimed_at"] = 0;
			g["reason"] = 13;
			c.acct.gifts.Add(g);
			return UserReply(c.acct);
		}

		Relation FindRelation(int x, int y)
		{
			return _relations.FirstOrDefault(r => (r.from == x && r.to == y) || (r.from == y && r.to == x));
		}

		int FriendCount(Account a)
		{
			return _relations.Count(r => r.from == a.id || r.to == a.id);
		}

		/// <summary>
		/// A friend_arr / rand_friend_arr entry: the other player's public `user` keys, last_login as the seconds
		/// since they logged in, from/to/status of the relation ("random" for a stranger) and the seconds until a
		/// gift can be sent to them again.
		/// </summary>
		JsonObject FriendJson(Account me, Account o, Relation r)
		{
			JsonObject f = PublicUser(o);
			f["last_login"] = Math.Max(0, Now() - o.lastLogin);
			f["from"] = r == null ? 0 : r.from;
			f["to"] = r == null ? 0 : r.to;
			f["status"] = r == null ? "random" : r.accepted ? "accept" : "request";
			long sent;
			long wait = 0;
			if (me.giftSent.TryGetValue(o.id, out sent))
			{
				wait = Math.Max(0, sent + (long)_master["friend_gift_interval"] - Now());
			}
			f["friend_gift_remain_time"] = wait;
			return f;
		}

		JsonArray FriendArray(Account a)
		{
			JsonArray list = new JsonArray();
			foreach (Relation r in _relations.Where(x => x.from == a.id || x.to == a.id))
			{
				list.Add(FriendJson(a, _accounts[r.from == a.id ? r.to : r.from], r));
			}
			return list;
		}

		JsonArray RandomFriendArray(Account a)
		{
			JsonArray list = new JsonArray();
			foreach (Account o in _accounts.Values.Where(o => o.id != a.id && o.tutorialDone && FindRelation(a.id, o.id) == null)
				.OrderBy(o => o.id).Take(5))
			{
				list.Add(FriendJson(a, o, null));
			}
			return list;
		}

		/// <summary>
		/// AddFriendPage: -2 for oneself, -3 for someone already a friend or asked, -4 for an unknown id.
		/// </summary>
		JsonNode SearchFriend(Call c)
		{
			Account o;
			int error = CheckFriendTarget(c, out o);
			if (error != kOk)
			{
				return Error(error, "friend search refused");
			}
			return UserReply(c.acct, new JsonObject { ["friend_detail"] = FriendJson(c.acct, o, null) });
		}

		int CheckFriendTarget(Call c, out Account o)
		{
			int id = c.Int("friend_user_id", -1);
			if (id == c.acct.id)
			{
				o = null;
				return kFriendSelf;
			}
			if (!_accounts.TryGetValue(id, out o))
			{
				return kNotExist;
			}
			return FindRelation(c.acct.id, id) != null ? kAlreadyFriend : kOk;
		}

		/// <summary>
		/// AddFriendPage, PostMatchScene: a friend request (-2, -3, -4 as search; -7 own list full, -8 theirs full).
		/// </summary>
		JsonNode RequestFriend(Call c)
		{
			Account a = c.acct;
			Account o;
			int error = CheckFriendTarget(c, out o);
			if (error == kOk && FriendCount(a) >= (int)a.user["friend_size"])
			{
				error = kFriendListFull;
			}
			if (error == kOk && FriendCount(o) >= (int)o.user["friend_size"])
			{
				error = kTargetFriendListFull;
			}
			if (error != kOk)
			{
				return Error(error, "friend request refused");
			}
			_relations.Add(new Relation { from = a.id, to = o.id });
			return UserReply(a);
		}

		/// <summary>
		/// ConfirmFriendItem: action 1 accepts a request made to this account; 0 declines it; 2 cancels one it made.
		/// </summary>
		JsonNode ReplyFriend(Call c)
		{
			Account a = c.acct;
			int other = c.Int("friend_user_id", -1);
			Relation r = FindRelation(a.id, other);
			if (r == null || r.accepted)
			{
				return Error(kNotExist, "no such request");
			}
			int action = c.Int("action", -1);
			if (action == 1 && r.to == a.id)
			{
				r.accepted = true;
			}
			else if (action == 0 || action == 2)
			{
				_relations.Remove(r);
			}
			else
			{
				return Error(kNotAvailable, "no such action");
			}
			return UserReply(a);
		}

		JsonNode RemoveFriend(Call c)
		{
			Relation r = FindRelation(c.acct.id, c.Int("friend_user_id", -1));
			if (r == null)
			{
				return Error(kNotExist, "not a friend");
			}
			_relations.Remove(r);
			return UserReply(c.acct);
		}

		/// <summary>
		/// FriendItem: the friend_gift_arr entry sent becomes a gift in the friend's mail (reason 14, a friend gift).
		/// -4 when that player is not a friend, -9 when a gift was sent to them within friend_gift_interval.
		/// </summary>
		JsonNode SendFriendGift(Call c)
		{
			Account a = c.acct;
			Account o;
			Relation r = FindRelation(a.id, c.Int("friend_user_id", -1));
			if (r == null || !r.accepted || !_accounts.TryGetValue(c.Int("friend_user_id", -1), out o))
			{
				return Error(kNotExist, "not a friend");
			}
			long sent;
			if (a.giftSent.TryGetValue(o.id, out sent) && sent + (long)_master["friend_gift_interval"] > Now())
			{
				return Error(kGiftTooOften, "gift sent too often");
			}
			JsonNode entry = ((JsonArray)_master["friend_gift_arr"]).FirstOrDefault(g => (int)g["id"] == c.Int("friend_gift_id", -1));
			if (entry == null)
			{
				return Error(kNotAvailable, "no such friend gift");
			}
			foreach (JsonNode line in (JsonArray)entry["gift_data"])
			{
				o.gifts.Add(new JsonObject
				{
					["instance_id"] = _nextInstanceId++,
					["gift_id"] = Clone(line["i"]),
					["user_id"] = o.id.ToString(CultureInfo.InvariantCulture),
					["claimed_at"] = 0,
					["amount"] = Clone(line["a"]),
					["reason"] = 14,
					["type"] = (int)line["t"] == 1 ? "footballer" : "item",
					["footballer_name86"] = (int)line["t"] == 1 && _footballerRows.ContainsKey((int)line["i"])
						? Clone(_footballerRows[(int)line["i"]]["key_name"]) : null,
					["sender_name"] = Clone(a.user["user_name"]),
				});
			}
			a.giftSent[o.id] = Now();
			return UserReply(a);
		}

		#endregion

		#region Helpers

		static JsonNode Clone(JsonNode node)
		{
			return node == null ? null : node.DeepClone();
		}

		static JsonObject Clone(JsonObject node)
		{
			return node == null ? null : (JsonObject)node.DeepClone();
		}

		static JsonArray ToArray(IEnumerable<JsonObject> items)
		{
			JsonArray array = new JsonArray();
			foreach (JsonObject item in items)
			{
				array.Add(item.DeepClone());
			}
			return array;
		}

		/// <summary>
		/// One request: its path, its form fields (the caller's keys and the session fields) and the account.
		/// </summary>
		sealed class Call
		{
			public readonly string path;
			public readonly Dictionary<string, string> form;
			public Account acct;

			public Call(string path, Dictionary<string, string> form)
			{
				this.path = path;
				this.form = form;
			}

			public string Str(string key)
			{
				string v;
				return form.TryGetValue(key, out v) ? v : null;
			}

			public int Int(string key, int fallback)
			{
				double v;
				string s = Str(key);
				return s != null && double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? (int)v : fallback;
			}

			/// <summary>
			/// The last number of a csv ("1,0,2" -> 2), or 0.
			/// </summary>
			public int Last(string key)
			{
				string s = Str(key) ?? string.Empty;
				int v;
				return int.TryParse(s.Substring(s.LastIndexOf(',') + 1).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
			}

			/// <summary>
			/// A csv of ids ("12,15,20"); blanks and non-numbers are skipped.
			/// </summary>
			public List<int> Ids(string key)
			{
				List<int> ids = new List<int>();
				foreach (string part in (Str(key) ?? string.Empty).Split(','))
				{
					int v;
					if (int.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
					{
						ids.Add(v);
					}
				}
				return ids;
			}
		}

		sealed class Account
		{
			public int id;
			public string pwd;
			public string transferId;
			public string userToken;
			public long lastLogin;
			public bool tutorialDone;
			public int selectedTeam;
			public int leaderId;
			// The scalar `user` keys: name, language, emblem and kit, level, stamina, currencies, sizes, items.
			public JsonObject user;
			public JsonObject pvpRecord;
			public JsonArray dailyMissions;
			public JsonObject achievements;
			public readonly List<JsonObject> footballers = new List<JsonObject>();
			public readonly List<JsonObject> teams = new List<JsonObject>();
			public readonly List<JsonObject> cores = new List<JsonObject>();
			public readonly List<JsonObject> gifts = new List<JsonObject>();
			public readonly List<JsonObject> tutorialTeam = new List<JsonObject>();
			public readonly List<JsonObject> starters = new List<JsonObject>();
			// Friend id -> when this account last sent them a gift (unix seconds).
			public readonly Dictionary<int, long> giftSent = new Dictionary<int, long>();
			// When the stamina clock last gave a point (unix seconds).
			public long staminaAt;
			// Matches started and not yet completed: mission_start_id -> "mission:1", "hardMission:101", "pvp:<opponent>".
			public readonly Dictionary<int, string> starts = new Dictionary<int, string>();
			// Missions won at least once ("mission:1", "hardMission:101"): their rewards are claimed.
			public readonly HashSet<string> cleared = new HashSet<string>();
			// PvP opponent id -> the result against them (match_data s: 1 lose, 2 draw, 3 win).
			public readonly Dictionary<int, int> pvpResults = new Dictionary<int, int>();
			// Receipts' transaction ids already credited.
			public readonly HashSet<string> transactions = new HashSet<string>();
			// Event quest id -> when its unlock runs out (unix seconds).
			public readonly Dictionary<int, long> eventUnlocks = new Dictionary<int, long>();
			// The daily login reward: days claimed, and the day (unix days) of the last claim.
			public int loginRewardProgress;
			public long loginRewardDay;
			// The redeem codes this account has used.
			public readonly HashSet<string> redeemedCodes = new HashSet<string>();
		}

		/// <summary>
		/// What the state file holds.
		/// </summary>
		sealed class State
		{
			public List<Account> accounts;
			public List<Relation> relations;
			public int helperId;
			public int nextUserId;
			public int nextInstanceId;
			public int nextTeamId;
			public int nextStartId;
		}

		/// <summary>
		/// A friendship between two accounts: a request from -> to until accepted.
		/// </summary>
		sealed class Relation
		{
			public int from;
			public int to;
			public bool accepted;
		}

		#endregion
	}
}
