// Stand-in for the bank's servers: the mobile-banking JSON server (one HttpListener on 127.0.0.1,
// dispatching on each request body's "method", sessions by cookie) and the version server. Its
// state is loaded from bank.json beside it and kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace BankServer
{
    /// <summary>
    /// A refusal with its code and message, answered in the reply's error block.
    /// </summary>
    public class BankError : Exception
    {
        public BankError(string code, string message) : base(message) { Code = code; }
        public string Code { get; private set; }
    }

    /// <summary>
    /// One browser session: the captcha it was shown, the signed-in customer and its conversations.
    /// </summary>
    public class Session
    {
        public string Id;
        public string Captcha;
        public JsonObject Customer;
        public DateTime LastUsed = DateTime.Now;
        public Dictionary<string, Conversation> Conversations = new Dictionary<string, Conversation>();
    }

    /// <summary>
    /// A conversation: its unused tokens and the limit change confirmed on it.
    /// </summary>
    public class Conversation
    {
        public HashSet<string> Tokens = new HashSet<string>();
        public string ConfirmedLimit;
    }

    public class BankServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Random random = new Random();
        private int counter;

        public BankServer(string dataFile, int port)
        {
            Data = JsonNode.Parse(File.ReadAllText(dataFile)).AsObject();
            foreach (JsonObject customer in Customers)
            {
                customer["passwordHash"] = Hash((string)customer["password"]);
            }
            foreach (JsonNode method in Data["hang"] as JsonArray ?? new JsonArray())
            {
                Hang.Add((string)method);
            }
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        #region ==========状态
        public JsonObject Data { get; private set; }
        public Dictionary<string, Session> Sessions { get; } = new Dictionary<string, Session>();

        /// <summary>Methods that get no answer at all, to show the client's timeout.</summary>
        public HashSet<string> Hang { get; } = new HashSet<string>();

        /// <summary>Called with each line the server prints, the captcha codes among them.</summary>
        public Action<string> Log { get; set; } = Console.WriteLine;

        public IEnumerable<JsonObject> Customers { get { return Data["customers"].AsArray().Select(c => c.AsObject()); } }

        public JsonObject Customer(string loginName)
        {
            return Customers.FirstOrDefault(c => (string)c["loginName"] == loginName);
        }

        public JsonObject Version { get { return Data["version"].AsObject(); } }

        /// <summary>
        /// The bank's date: the data file's systemDate, or today.
        /// </summary>
        public DateTime Today
        {
            get
            {
                string date = (string)Data["systemDate"];
                return date == null ? DateTime.Today : DateTime.ParseExact(date, "yyyy/MM/dd", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Base64 of the SHA-1 of the text's UTF-8 bytes, as the client sends passwords.
        /// </summary>
        public static string Hash(string text)
        {
            return Convert.ToBase64String(SHA1.HashData(Encoding.UTF8.GetBytes(text)));
        }
        #endregion

        #region ==========监听
        public void Start()
        {
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    lock (this)
                    {
                        Handle(context);
                    }
                }
                catch (Exception ex)
                {
                    Log("error: " + ex.Message);
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
            }
        }

        /// <summary>
        /// The version address answers XML, the captcha address a picture, anything else a JSON
        /// message, told apart by the body's method and not by the address.
        /// </summary>
        private void Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            if (path.EndsWith("/version.xml", StringComparison.Ordinal))
            {
                if (Hang.Contains("version"))
                {
                    return;
                }
                Func<string, string> v = key => System.Security.SecurityElement.Escape((string)Version[key]);
                Answer(context, "text/xml", "<root><app version=\"" + v("version") + "\" mustupdate=\"" + v("mustupdate") + "\" url=\"" + v("url") + "\">" + v("notes") + "</app></root>");
                return;
            }
            Session session = SessionOf(context, path.EndsWith("/validation.png", StringComparison.Ordinal));
            if (path.EndsWith("/validation.png", StringComparison.Ordinal))
            {
                session.Captcha = random.Next(1000, 10000).ToString(CultureInfo.InvariantCulture);
                Log("captcha " + session.Captcha + " for session " + session.Id);
                context.Response.ContentType = "image/png";
                byte[] picture = Encoding.ASCII.GetBytes("PNG captcha picture " + session.Id);
                context.Response.OutputStream.Write(picture, 0, picture.Length);
                context.Response.Close();
                return;
            }
            JsonObject message = JsonNode.Parse(body).AsObject();
            JsonObject request = message["request"][0].AsObject();
            string method = (string)request["method"];
            Log(method + " " + path);
            if (Hang.Contains(method))
            {
                return;
            }
            JsonObject reply = new JsonObject { ["method"] = method, ["id"] = (string)request["id"] };
            try
            {
                JsonNode result = Call(method, request, request["params"] as JsonObject ?? new JsonObject(), session);
                reply["status"] = "01";
                reply["result"] = result;
                reply["error"] = null;
            }
            catch (BankError error)
            {
                reply["status"] = "02";
                reply["error"] = new JsonObject { ["code"] = error.Code, ["message"] = error.Message, ["type"] = "business" };
            }
            JsonObject envelope = new JsonObject { ["header"] = new JsonObject { ["local"] = "ZH_cn" }, ["response"] = new JsonArray(reply) };
            string text = envelope.ToJsonString(new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
            Answer(context, "text/plain; charset=utf-8", text.Replace("\"/Date(", "\"\\/Date(").Replace(")/\"", ")\\/\""));
        }

        /// <summary>
        /// The session of the request's cookie; a new one, with Set-Cookie, on first contact. The
        /// cookie carries an Expires date, which holds a comma.
        /// </summary>
        private Session SessionOf(HttpListenerContext context, bool create)
        {
            string cookie = context.Request.Headers["Cookie"] ?? "";
            foreach (string part in cookie.Split(';', ','))
            {
                string[] pair = part.Trim().Split('=');
                Session known;
                if (pair.Length == 2 && pair[0] == "JSESSIONID" && Sessions.TryGetValue(pair[1], out known))
                {
                    return known;
                }
            }
            Session session = new Session { Id = Guid.NewGuid().ToString("N") };
            if (create)
            {
                Sessions[session.Id] = session;
                context.Response.Headers["Set-Cookie"] = "JSESSIONID=" + session.Id + "; Path=/; Expires=" + DateTime.UtcNow.AddDays(1).ToString("R", CultureInfo.InvariantCulture);
            }
            return session;
        }

        private static void Answer(HttpListenerContext context, string type, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            context.Response.ContentType = type;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
        #endregion

        #region ==========方法
        private JsonNode Call(string method, JsonObject request, JsonObject p, Session session)
        {
            if (method == "LoginWP7")
            {
                session.LastUsed = DateTime.Now;
                return Login(p, session);
            }
            int timeout = (int?)Data["sessionTimeoutSeconds"] ?? 600;
            if (session.Customer != null && DateTime.Now - session.LastUsed > TimeSpan.FromSeconds(timeout))
            {
                Sessions.Remove(session.Id);
                session.Customer = null;
            }
            session.LastUsed = DateTime.Now;
            if (session.Customer == null)
            {
                throw new BankError("validation.session_invalid", "您的会话已失效，请重新登录");
            }
            JsonObject customer = session.Customer;
            switch (method)
            {
                case "PsnCommonQueryOprLoginInfo": return LoginInfo(customer);
                case "Logout":
                    Sessions.Remove(session.Id);
                    session.Customer = null;
                    return null;
                case "PsnCommonQueryAllChinaBankAccount": return Accounts(customer, p);
                case "PsnAccountQueryAccountDetail": return AccountDetail(customer, p);
                case "PsnCommonQuerySystemDateTime":
                    long ms = new DateTimeOffset(Today.AddHours(12), TimeSpan.FromHours(8)).ToUnixTimeMilliseconds();
                    return new JsonObject { ["dateTme"] = "/Date(" + ms + "+0800)/" };
                case "PSNCreatConversation":
                    string id = "C" + Interlocked.Increment(ref counter);
                    session.Conversations[id] = new Conversation();
                    return id;
                case "PSNGetTokenId":
                    string token = "T" + random.Next(100000, 1000000);
                    ConversationOf(session, request).Tokens.Add(token);
                    return token;
                case "PsnAccountQueryTransferDetail":
                    ConversationOf(session, request);
                    return TransferDetail(customer, p);
                case "PsnTransLinkTransferSubmit": return Transfer(customer, p, session, request);
                case "PsnSVRLimitQuery": return customer["limits"].DeepClone();
                case "PsnGetSecurityFactor":
                    return new JsonObject { ["_combinList"] = new JsonArray(new JsonObject { ["id"] = "4", ["name"] = "动态口令", ["safetyFactorList"] = new JsonArray() }) };
                case "PsnSVRLimitConfirm": return LimitConfirm(customer, p, ConversationOf(session, request));
                case "PsnSVRLimitSetting": return LimitSetting(customer, p, session, request);
                case "PsnSVRPasswordSetingWP7":
                    UseToken(session, request, p);
                    ChangePassword(customer, p);
                    return null;
                case "NamePasswordModWP7":
                    string name = (string)p["loginName"];
                    if (Customers.Any(c => c != customer && string.Equals((string)c["loginName"], name, StringComparison.OrdinalIgnoreCase)))
                    {
                        throw new BankError("validation.loginname_exist", "该用户名已被使用，请重新输入");
                    }
                    ChangePassword(customer, p);
                    customer["loginName"] = name;
                    return null;
                default:
                    throw new BankError("validation.method_unknown", "不支持的交易：" + method);
            }
        }

        private JsonNode Login(JsonObject p, Session session)
        {
            string captcha = session.Captcha;
            session.Captcha = null;
            if (captcha == null || !string.Equals(captcha, (string)p["validationChar"], StringComparison.OrdinalIgnoreCase))
            {
                throw new BankError("validation.validationchar_error", "验证码输入错误，请重新输入");
            }
            JsonObject customer = Customer((string)p["loginName"]);
            if (customer == null)
            {
                throw new BankError("validation.login_fail", "用户名或密码错误，请重新输入");
            }
            if ((string)customer["passwordHash"] != (string)p["password"])
            {
                int errors = ((int?)customer["errorCount"] ?? 0) + 1;
                customer["errorCount"] = errors;
                customer["loginErrorDate"] = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
                throw new BankError("validation.login_fail", "用户名或密码错误，您已连续输错" + errors + "次");
            }
            customer["errorCount"] = 0;
            session.Customer = customer;
            return new JsonObject
            {
                ["customerId"] = (string)customer["customerId"],
                ["loginHint"] = (string)customer["loginHint"],
                ["name"] = (string)customer["customerName"],
                ["loginStatus"] = (string)customer["loginStatus"],
                ["mobile"] = (string)customer["mobile"],
                ["identityNumber"] = (string)customer["identityNumber"]
            };
        }

        private static JsonNode LoginInfo(JsonObject customer)
        {
            JsonObject info = new JsonObject();
            foreach (string key in new[] { "loginName", "customerName", "segmentId", "gender", "lastLogin", "loginErrorDate", "customerId", "mobile", "identityNumber", "loginHint", "loginStatus" })
            {
                info[key] = customer[key]?.ToString() ?? "";
            }
            return info;
        }

        private static IEnumerable<JsonObject> AccountsOf(JsonObject customer)
        {
            return customer["accounts"].AsArray().Select(a => a.AsObject());
        }

        private static JsonObject Account(JsonObject customer, string accountId)
        {
            JsonObject account = AccountsOf(customer).FirstOrDefault(a => (string)a["accountId"] == accountId);
            if (account == null)
            {
                throw new BankError("account.not_found", "该账户不是您的注册账户");
            }
            return account;
        }

        private static JsonNode Accounts(JsonObject customer, JsonObject p)
        {
            List<string> types = (p["accountType"] as JsonArray ?? new JsonArray()).Select(t => (string)t).ToList();
            JsonArray list = new JsonArray();
            foreach (JsonObject a in AccountsOf(customer).Where(a => types.Count == 0 || types.Contains((string)a["accountType"])))
            {
                list.Add(new JsonObject
                {
                    ["accountId"] = (string)a["accountId"],
                    ["accountNumber"] = (string)a["accountNumber"],
                    ["accountType"] = (string)a["accountType"],
                    ["nickName"] = (string)a["nickName"],
                    ["accountStatus"] = (string)a["accountStatus"],
                    ["currencyCode"] = (string)a["rows"][0]["currencyCode"],
                    ["accountName"] = (string)customer["customerName"],
                    ["customerId"] = (string)customer["customerId"]
                });
            }
            return list;
        }

        private static JsonNode AccountDetail(JsonObject customer, JsonObject p)
        {
            JsonObject account = Account(customer, (string)p["accountId"]);
            return new JsonObject
            {
                ["accountType"] = (string)account["accountType"],
                ["accountStatus"] = (string)account["accountStatus"],
                ["accountDetaiList"] = account["rows"].DeepClone()
            };
        }

        private static Conversation ConversationOf(Session session, JsonObject request)
        {
            Conversation conversation;
            if (!session.Conversations.TryGetValue((string)request["conversationId"] ?? "", out conversation))
            {
                throw new BankError("validation.conversation_invalid", "交易会话已失效，请重新操作");
            }
            return conversation;
        }

        /// <summary>
        /// A token is good once, and only on the conversation it was given for.
        /// </summary>
        private static void UseToken(Session session, JsonObject request, JsonObject p)
        {
            if (!ConversationOf(session, request).Tokens.Remove((string)p["token"] ?? ""))
            {
                throw new BankError("validation.resubmit_token", "交易已提交或已失效，请勿重复提交");
            }
        }

        private static DateTime Day(JsonNode date)
        {
            return DateTime.ParseExact((string)date, "yyyy/MM/dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The account's transactions in the date range, currency and (unless "00") cash/remit,
        /// newest first, one page from currentIndex; recordNumber counts all the matches.
        /// </summary>
        private static JsonNode TransferDetail(JsonObject customer, JsonObject p)
        {
            JsonObject account = Account(customer, (string)p["accountId"]);
            DateTime start = Day(p["startDate"]);
            DateTime end = Day(p["endDate"]);
            string currency = (string)p["currency"];
            string cashRemit = (string)p["cashRemit"];
            List<JsonObject> matches = account["transactions"].AsArray().Select(t => t.AsObject())
                .Where(t => Day(t["paymentDate"]) >= start && Day(t["paymentDate"]) <= end && (string)t["currency"] == currency
                    && (cashRemit == "00" || (string)t["cashRemit"] == cashRemit))
                .OrderByDescending(t => Day(t["paymentDate"])).ToList();
            int index = (int?)p["currentIndex"] ?? 0;
            int size = (int?)p["pageSize"] ?? 10;
            return new JsonObject
            {
                ["recordNumber"] = matches.Count.ToString(CultureInfo.InvariantCulture),
                ["List"] = new JsonArray(matches.Skip(index).Take(size).Select(t => t.DeepClone()).ToArray())
            };
        }

        private static JsonObject Row(JsonObject account, string currency, string cashRemit)
        {
            return account["rows"].AsArray().Select(r => r.AsObject())
                .FirstOrDefault(r => (string)r["currencyCode"] == currency && ((string)r["cashRemit"] ?? "00") == (cashRemit ?? "00"));
        }

        private static decimal Amount(JsonNode value)
        {
            return decimal.Parse((string)value ?? "0", CultureInfo.InvariantCulture);
        }

        private static string Text(decimal value)
        {
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }

        private static JsonObject Limit(JsonObject customer, string serviceId)
        {
            return customer["limits"].AsArray().Select(l => l.AsObject()).First(l => (string)l["serviceId"] == serviceId);
        }

        /// <summary>
        /// Checks the conversation's token, both accounts, the amount against the source row's
        /// balance and the day's PB021 limit, then moves the money and records it on both accounts.
        /// </summary>
        private JsonNode Transfer(JsonObject customer, JsonObject p, Session session, JsonObject request)
        {
            UseToken(session, request, p);
            JsonObject from = Account(customer, (string)p["fromAccountId"]);
            JsonObject to = Account(customer, (string)p["toAccountId"]);
            if (from == to)
            {
                throw new BankError("transfer.same_account", "转出账户与转入账户不能相同");
            }
            decimal amount;
            if (!decimal.TryParse((string)p["amount"], NumberStyles.Number, CultureInfo.InvariantCulture, out amount) || amount <= 0)
            {
                throw new BankError("transfer.amount_invalid", "转账金额必须大于零");
            }
            string currency = (string)p["currency"];
            string cashRemit = (string)p["cashRemit"] ?? "00";
            JsonObject source = Row(from, currency, cashRemit);
            if (source == null || Amount(source["availableBalance"]) < amount)
            {
                throw new BankError("transfer.balance_insufficient", "转出账户余额不足");
            }
            string today = Today.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
            decimal usedToday = Amount(customer["transferredToday"] is JsonObject day && (string)day["date"] == today ? day["amount"] : null);
            if (usedToday + amount > Amount(Limit(customer, "PB021")["amount"]))
            {
                throw new BankError("transfer.limit_exceeded", "转账金额超过当日关联账户转账限额");
            }
            customer["transferredToday"] = new JsonObject { ["date"] = today, ["amount"] = Text(usedToday + amount) };
            JsonObject target = Row(to, currency, cashRemit);
            if (target == null)
            {
                target = new JsonObject { ["type"] = "004", ["status"] = "1", ["currencyCode"] = currency, ["cashRemit"] = cashRemit, ["bookBalance"] = "0.00", ["availableBalance"] = "0.00" };
                to["rows"].AsArray().Add(target);
            }
            string remark = (string)p["remark"] ?? "";
            Move(from, source, -amount, currency, cashRemit, today, remark);
            Move(to, target, amount, currency, cashRemit, today, remark);
            return new JsonObject
            {
                ["currency"] = currency,
                ["status"] = "A",
                ["transactionId"] = "TX" + Interlocked.Increment(ref counter),
                ["amount"] = Text(amount),
                ["commissionCharge"] = "0.00",
                ["postage"] = "-",
                ["furInfo"] = remark,
                ["cashRemit"] = cashRemit,
                ["fromAccountType"] = (string)from["accountType"],
                ["fromAccountNumber"] = (string)from["accountNumber"],
                ["fromAccountNickname"] = (string)from["nickName"],
                ["toAccountType"] = (string)to["accountType"],
                ["toAccountNumber"] = (string)to["accountNumber"],
                ["toAccountNickname"] = (string)to["nickName"]
            };
        }

        private static void Move(JsonObject account, JsonObject row, decimal amount, string currency, string cashRemit, string today, string remark)
        {
            decimal balance = Amount(row["bookBalance"]) + amount;
            row["bookBalance"] = Text(balance);
            row["availableBalance"] = Text(Amount(row["availableBalance"]) + amount);
            account["transactions"].AsArray().Add(new JsonObject
            {
                ["paymentDate"] = today,
                ["currency"] = currency,
                ["cashRemit"] = cashRemit,
                ["amount"] = Text(amount),
                ["balance"] = Text(balance),
                ["businessDigest"] = "关联账户转账" + (remark.Length > 0 ? " " + remark : ""),
                ["chargeBack"] = "0"
            });
        }

        /// <summary>
        /// "PB021_3000" as service and amount.
        /// </summary>
        private static string[] LimitChange(JsonObject p)
        {
            string[] parts = ((string)p["psnLimit"] ?? "").Split('_');
            decimal amount;
            if (parts.Length != 2 || !decimal.TryParse(parts[1], NumberStyles.Number, CultureInfo.InvariantCulture, out amount) || amount <= 0)
            {
                throw new BankError("limit.amount_invalid", "交易限额格式不正确");
            }
            return parts;
        }

        private JsonNode LimitConfirm(JsonObject customer, JsonObject p, Conversation conversation)
        {
            if ((string)p["_combinId"] != "4")
            {
                throw new BankError("security.combin_invalid", "安全工具组合不正确");
            }
            string[] change = LimitChange(p);
            if (Amount(change[1]) > Amount(Limit(customer, change[0])["maxAmount"]))
            {
                throw new BankError("limit.over_max", "交易限额超过系统最大值");
            }
            conversation.ConfirmedLimit = (string)p["psnLimit"];
            return new JsonObject { ["_plainData"] = (string)p["psnLimit"], ["_certDN"] = "" };
        }

        private JsonNode LimitSetting(JsonObject customer, JsonObject p, Session session, JsonObject request)
        {
            Conversation conversation = ConversationOf(session, request);
            UseToken(session, request, p);
            if (conversation.ConfirmedLimit == null || conversation.ConfirmedLimit != (string)p["psnLimit"])
            {
                throw new BankError("limit.not_confirmed", "交易限额未经确认，请重新操作");
            }
            if ((string)p["Otp"] != (string)customer["otp"])
            {
                throw new BankError("otp.error", "动态口令错误，请重新输入");
            }
            string[] change = LimitChange(p);
            Limit(customer, change[0])["amount"] = change[1];
            conversation.ConfirmedLimit = null;
            return "";
        }

        /// <summary>
        /// The old password, then the new one twice; a good change also ends the forced status.
        /// </summary>
        private static void ChangePassword(JsonObject customer, JsonObject p)
        {
            if ((string)p["oldPass"] != (string)customer["passwordHash"])
            {
                throw new BankError("validation.oldpass_error", "原密码输入错误，请重新输入");
            }
            if ((string)p["newPass"] != (string)p["newPass2"])
            {
                throw new BankError("validation.newpass_mismatch", "新密码和确认密码不一致");
            }
            if ((string)p["newPass"] == (string)p["oldPass"])
            {
                throw new BankError("validation.newpass_same", "新密码不能与原密码相同");
            }
            customer["passwordHash"] = (string)p["newPass"];
            customer["loginStatus"] = "0";
        }
        #endregion
    }
}
