// Stand-in for the game's account web server: the .php pages that the scripts call, at the paths they name, with
// the form fields they post and the answers their parsers read. Accounts are kept in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

public class WebServer
{
    public class Account
    {
        public string Password, Email;
        public int Coins, Gems, Level = 1;
        public readonly bool[] Owned = new bool[4];
    }

    // Also the lock that guards them.
    public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
    readonly HttpListener listener = new HttpListener();

    public WebServer(string url) { listener.Prefixes.Add(url.TrimEnd('/') + "/"); }

    public void Start()
    {
        listener.Start();
        new Thread(() =>
        {
            while (true)
                Answer(listener.GetContext());
        }) { IsBackground = true }.Start();
    }

    void Answer(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        string answer;
        try
        {
            NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
            string user = form["usernamePost"] ?? request.QueryString["username"] ?? "";
            lock (Accounts)
                answer = Page(request.Url.AbsolutePath, user, Accounts.GetValueOrDefault(user), form);
        }
        catch (Exception e)
        {
            context.Response.StatusCode = 400;
            answer = e.Message;
        }
        byte[] body = Encoding.UTF8.GetBytes(answer);
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    string Page(string path, string user, Account account, NameValueCollection form)
    {
        if (path == "/OddManOut/InsertUser.php")
        {
            if (user == "" || account != null)
                throw new ArgumentException("The username is empty or taken");
            Accounts[user] = new Account { Password = form["passwordPost"], Email = form["emailPost"] };
            return "Account created";
        }
        if (path == "/OddManOut/phpConnection.php")
            return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "items.txt")).Trim();
        if (path == "/OddManOut/Login.php")
            return account != null && account.Password == form["passwordPost"] ? "0" : "Wrong username or password";
        if (account == null)
            return "No such user";
        switch (path)
        {
            case "/OddManOut/LoadModels.php":
                return "Name:" + user + "|Coins:" + account.Coins + "|Gems:" + account.Gems + "|Level:" + account.Level + "|"
                    + string.Join("|", account.Owned.Select((owned, i) => "CM" + i + ":" + (owned ? 1 : 0))) + ";";
            case "/OddManOut/Update.php":
                account.Coins = int.Parse(form["coins"]);
                return "Coins saved";
            case "/OddManOut/InsertModel.php":
                account.Owned[int.Parse(form["ModelNumber"])] = true;
                return "Character saved";
        }
        throw new ArgumentException("No page " + path);
    }
}
