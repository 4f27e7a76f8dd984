// A plain stand-in for the game's lobby server: its three gRPC services over the in-memory Lobby.
using System.Text.Json;
using System.Text.Json.Serialization;
using AuthContracts;
using BinsServiceContracts;
using Common;
using Enums;
using Grpc.Core;
using LobbyServiceContracts;

namespace LobbyServer;

public class AuthServiceImpl(Lobby lobby) : AuthService.AuthServiceBase
{
    public override Task<SignInResponse> SignIn(SignInRequest request, ServerCallContext context)
        => Task.FromResult(new SignInResponse { Token = lobby.SignIn(request.Login, request.Password) });
}

/// <summary>
/// Lists the files named in the JSON file beside the server (BinVersionsFile), read on every call.
/// The client sends no token for this call.
/// </summary>
public class BinsServiceImpl(IConfiguration configuration, IWebHostEnvironment environment) : BinsService.BinsServiceBase
{
    private record BinFile(FileType Type, long Version, GameVersion GameVersion, string FileName, string DisplayVersion, string Url);

    private static readonly JsonSerializerOptions options = new()
    {
        Converters = { new JsonStringEnumConverter() },
        ReadCommentHandling = JsonCommentHandling.Skip,
    };

    public override async Task<BinVersions> GetBinVersions(Empty request, ServerCallContext context)
    {
        var path = Path.Combine(environment.ContentRootPath, configuration["BinVersionsFile"]!);
        await using var file = File.OpenRead(path);
        var binFiles = await JsonSerializer.DeserializeAsync<List<BinFile>>(file, options) ?? new();

        var reply = new BinVersions();
        reply.BinVersionModels.AddRange(binFiles.Select(e => new BinVersionModel
        {
            Type = e.Type,
            Version = e.Version,
            GameVersion = e.GameVersion,
            FileName = e.FileName ?? "",
            DisplayVersion = e.DisplayVersion ?? "",
            Url = e.Url ?? "",
        }));
        return reply;
    }
}

public class LobbyServiceImpl(Lobby lobby, ILogger<LobbyServiceImpl> logger) : LobbyService.LobbyServiceBase
{
    public override Task<LobbyState> GetLobbyState(Empty request, ServerCallContext context)
        => Task.FromResult(lobby.GetLobbyState(lobby.Authenticate(context)));

    /// <summary>
    /// Reads the client's messages until its stream ends. A request that fails is answered with
    /// ServerError and the stream goes on.
    /// </summary>
    public override async Task LobbyConnection(IAsyncStreamReader<RequestMessage> requestStream, IServerStreamWriter<ResponseMessage> responseStream, ServerCallContext context)
    {
        var user = lobby.Authenticate(context);
        var connection = new Connection();
        var pump = connection.Pump(responseStream, context.CancellationToken);
        try
        {
            while (await requestStream.MoveNext(context.CancellationToken))
            {
                try
                {
                    lobby.Handle(user, connection, requestStream.Current);
                }
                catch (Exception ex)
                {
                    logger.LogWarning(ex, "Request of {User} failed", user.Name);
                    connection.Send(new ResponseMessage { ServerError = ex.Message });
                }
            }
        }
        catch (Exception ex) when (ex is IOException or OperationCanceledException)
        {
            // The client went away.
        }
        finally
        {
            lobby.Disconnect(user, connection);
            connection.Complete();
        }

        try
        {
            await pump;
        }
        catch (OperationCanceledException)
        {
        }
    }
}
