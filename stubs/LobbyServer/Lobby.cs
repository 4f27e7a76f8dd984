// A plain stand-in for the game's lobby server: the users, their streams and their games, kept in
// memory. It pairs two searching players and takes their draft vote, then deals random castles.
using System.Security.Cryptography;
using System.Threading.Channels;
using DraftModels;
using Enums;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using LobbyServiceContracts;

namespace LobbyServer;

public class User
{
    public long Id { get; init; }

    public required string Name { get; init; }

    public required string Password { get; init; }

    public Connection? Connection { get; set; }

    public FindGameRequest? Search { get; set; }

    public Game? Game { get; set; }

    public string Status => Game != null ? "В игре" : Search != null ? "Ищет игру" : "В лобби";
}

public class Game
{
    public required GameState State { get; init; }

    public List<GameChatItem> Chat { get; } = new();

    public IEnumerable<User> Players { get; init; } = Array.Empty<User>();
}

/// <summary>
/// One response stream. Messages are queued, so a stream is only ever written by its own pump.
/// </summary>
public class Connection
{
    private readonly Channel<ResponseMessage> queue = Channel.CreateUnbounded<ResponseMessage>();

    public void Send(ResponseMessage message) => queue.Writer.TryWrite(message);

    public void Complete() => queue.Writer.TryComplete();

    public async Task Pump(IServerStreamWriter<ResponseMessage> stream, CancellationToken cancellationToken)
    {
        await foreach (var message in queue.Reader.ReadAllAsync(cancellationToken))
        {
            await stream.WriteAsync(message, cancellationToken);
        }
    }
}

public class Lobby
{
    private const string NoDraftRules = "Стенд сервера не ведёт правила драфта: доступно только голосование.";

    private readonly object sync = new();
    private readonly Dictionary<string, User> usersByLogin = new();
    private readonly Dictionary<string, User> usersByToken = new();
    private long lastId;

    public string SignIn(string login, string password)
    {
        if (string.IsNullOrWhiteSpace(login) || string.IsNullOrEmpty(password))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, "Введите логин и пароль"));
        }

        lock (sync)
        {
            if (!usersByLogin.TryGetValue(login, out var user))
            {
                user = new User { Id = ++lastId, Name = login, Password = password };
                usersByLogin.Add(login, user);
            }
            else if (user.Password != password)
            {
                throw new RpcException(new Status(StatusCode.Unauthenticated, "Неверный логин или пароль"));
            }

            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
            usersByToken.Add(token, user);
            return token;
        }
    }

    /// <summary>
    /// Finds the user from the "Authorization: Bearer &lt;token&gt;" header.
    /// </summary>
    public User Authenticate(ServerCallContext context)
    {
        var header = context.RequestHeaders.GetValue("authorization") ?? "";
        var token = header.StartsWith("Bearer ") ? header["Bearer ".Length..] : header;
        lock (sync)
        {
            return usersByToken.GetValueOrDefault(token)
                   ?? throw new RpcException(new Status(StatusCode.Unauthenticated, "Неизвестный токен"));
        }
    }

    public LobbyState GetLobbyState(User user)
    {
        lock (sync)
        {
            var state = new LobbyState
            {
                UserId = user.Id,
                UserName = user.Name,
                IsGameInitialized = user.Search != null || user.Game != null,
            };
            state.OnlineUsers.AddRange(Online().Union(new[] { user }).Select(e => new OnlineUserModel { Id = e.Id, UserName = e.Name, Status = e.Status }));
            return state;
        }
    }

    public void Handle(User user, Connection connection, RequestMessage request)
    {
        lock (sync)
        {
            switch (request.MessageCase)
            {
                case RequestMessage.MessageOneofCase.ConnectMessage:
                    Connect(user, connection);
                    break;
                case RequestMessage.MessageOneofCase.NewLobbyChatItem:
                    var chatItem = new LobbyChatItem
                    {
                        Text = request.NewLobbyChatItem.Text,
                        Name = user.Name,
                        UserId = user.Id,
                        DateTime = Timestamp.FromDateTime(DateTime.UtcNow),
                        GameVersion = request.NewLobbyChatItem.GameVersion,
                    };
                    Broadcast(new ResponseMessage { LobbyChatItem = chatItem });
                    break;
                case RequestMessage.MessageOneofCase.FindGame:
                    FindGame(user, request.FindGame);
                    break;
                case RequestMessage.MessageOneofCase.UserSelection:
                    Select(user, connection, request.UserSelection);
                    break;
                case RequestMessage.MessageOneofCase.NewGameChatItem:
                    var game = user.Game ?? throw new InvalidOperationException("Вы не в игре");
                    var gameChatItem = new GameChatItem
                    {
                        UserId = user.Id,
                        Name = user.Name,
                        Text = request.NewGameChatItem,
                        DateTime = Timestamp.FromDateTime(DateTime.UtcNow),
                    };
                    game.Chat.Add(gameChatItem);
                    SendToPlayers(game, new ResponseMessage { GameChatItem = gameChatItem });
                    break;
                case RequestMessage.MessageOneofCase.LeaveGame:
                    LeaveGame(user);
                    break;
            }
        }
    }

    /// <summary>
    /// Ends the user's stream unless a newer one has taken its place.
    /// </summary>
    public void Disconnect(User user, Connection connection)
    {
        lock (sync)
        {
            if (user.Connection != connection)
            {
                return;
            }

            user.Connection = null;
            user.Search = null;
            Broadcast(new ResponseMessage { UserDisconnectedMessage = new UserInfo { Id = user.Id, UserName = user.Name } });
        }
    }

    private void Connect(User user, Connection connection)
    {
        var older = user.Connection;
        user.Connection = connection;
        if (older != null)
        {
            older.Send(new ResponseMessage { AlreadyStarted = new Common.Empty() });
        }
        else
        {
            Broadcast(new ResponseMessage { UserConnectedMessage = new UserInfo { Id = user.Id, UserName = user.Name } }, user);
            SendStatus(user);
        }

        if (user.Game != null)
        {
            var reconnect = new ReconnectMessage { GameState = user.Game.State };
            reconnect.ChatItems.AddRange(user.Game.Chat);
            connection.Send(new ResponseMessage { ReconnectMessage = reconnect });
        }
    }

    private void FindGame(User user, FindGameRequest request)
    {
        if (user.Game != null)
        {
            throw new InvalidOperationException("Вы уже в игре");
        }

        user.Search = request;
        SendStatus(user);

        var opponent = Online().FirstOrDefault(e => e != user && e.Search != null
            && e.Search.GameVersion == request.GameVersion && e.Search.MapVersion == request.MapVersion);
        if (opponent == null)
        {
            return;
        }

        var state = new GameState
        {
            Status = GameStatus.DraftVote,
            GameVersion = request.GameVersion,
            MapVersion = request.MapVersion,
            FirstUser = new UserModel { UserId = opponent.Id, UserName = opponent.Name, IsFirstUser = true },
            SecondUser = new UserModel { UserId = user.Id, UserName = user.Name },
        };
        var game = new Game { State = state, Players = new[] { opponent, user } };
        foreach (var player in game.Players)
        {
            player.Search = null;
            player.Game = game;
            SendStatus(player);
        }

        SendToPlayers(game, new ResponseMessage { GameState = state });
    }

    /// <summary>
    /// Takes the draft vote only. Once both have voted, each player gets a random castle.
    /// </summary>
    private void Select(User user, Connection connection, UserSelection selection)
    {
        var game = user.Game ?? throw new InvalidOperationException("Вы не в игре");
        var state = game.State;
        if (state.Status != GameStatus.DraftVote || selection.SelectionCase != UserSelection.SelectionOneofCase.DraftType)
        {
            connection.Send(new ResponseMessage { UserSelectionError = new UserSelectionError { Message = NoDraftRules, GameState = state } });
            return;
        }

        if (state.FirstUser.UserId == user.Id)
        {
            state.FirstUserDraftType = selection.DraftType;
        }
        else
        {
            state.SecondUserDraftType = selection.DraftType;
        }

        if (state.FirstUserDraftType != DraftType.UserInput && state.SecondUserDraftType != DraftType.UserInput)
        {
            state.FirstUser.CastleType = RandomCastle();
            state.SecondUser.CastleType = RandomCastle();
            // Unlike the real lobby server, whose pick-ban, bargaining and striking-out phases the
            // client's draft pages display, this stub goes straight from the vote to
            // PostgameWaiting and never fills PickBanModel, BargainingModel or StrikeoutModel.
            state.Status = GameStatus.PostgameWaiting;
        }

        SendToPlayers(game, new ResponseMessage { GameState = state });
    }

    /// <summary>
    /// The other player gets the game in Canceled; both are back in the lobby. Leaving when not in a
    /// game ends the search, so the other player can leave a canceled game too.
    /// </summary>
    private void LeaveGame(User user)
    {
        var game = user.Game;
        if (game == null)
        {
            user.Search = null;
            SendStatus(user);
            return;
        }

        game.State.Status = GameStatus.Canceled;
        foreach (var player in game.Players)
        {
            player.Game = null;
            if (player != user)
            {
                player.Connection?.Send(new ResponseMessage { GameState = game.State });
            }

            SendStatus(player);
        }
    }

    private static CastleType RandomCastle() => (CastleType)Random.Shared.Next(1, 9);

    private IEnumerable<User> Online() => usersByLogin.Values.Where(e => e.Connection != null);

    private void SendStatus(User user)
        => Broadcast(new ResponseMessage { UserStatusMessage = new UserStatus { Id = user.Id, Status = user.Status } });

    private void SendToPlayers(Game game, ResponseMessage message)
    {
        foreach (var player in game.Players)
        {
            player.Connection?.Send(message);
        }
    }

    private void Broadcast(ResponseMessage message, User? except = null)
    {
        foreach (var user in Online().Where(e => e != except))
        {
            user.Connection!.Send(message);
        }
    }
}
