// A plain stand-in for the game's lobby server: sign-in, bin versions and the lobby stream, all in
// memory. It runs no draft rules. The address comes from appsettings.json (Kestrel:Endpoints).
using LobbyServer;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddGrpc();
builder.Services.AddSingleton<Lobby>();

var app = builder.Build();
app.MapGrpcService<AuthServiceImpl>();
app.MapGrpcService<BinsServiceImpl>();
app.MapGrpcService<LobbyServiceImpl>();
app.Run();
