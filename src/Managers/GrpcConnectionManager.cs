/*
 * Keeps one duplex gRPC lobby stream open and applies every server message to the UI stores on the
 * dispatcher thread. Connect first loads the lobby state, then opens the stream, sends a connect
 * message and starts a long-running reader. The reader handles messages one at a time and starts
 * Reconnect when the stream ends or fails, except on a Cancelled status. Reconnect hides the main
 * window and retries every five seconds until a stream opens. Connect, Reconnect and Disconnect
 * all replace or cancel the shared call and token source, and a reader stops once its token is
 * cancelled.
 */
using Common;
using Grpc.Core;
using HeroesVLobby.Dialog;
using HeroesVLobby.Dialog.Enums;
using HeroesVLobby.Extensions;
using HeroesVLobby.GameWindow;
using HeroesVLobby.IoC;
using HeroesVLobby.LobbyWindow;
using HeroesVLobby.Reconnection;
using HeroesVLobby.Sidebar;
using HeroesVLobby.Sidebar.SideBarElements;
using LobbyServiceContracts;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using static LobbyServiceContracts.ResponseMessage;

namespace HeroesVLobby.Managers
{
    public class GrpcConnectionManager
    {
        /// <summary>
        /// Resolved from the container when the manager is built, and shared by the unary state
        /// call and every stream.
        /// </summary>
        private readonly LobbyService.LobbyServiceClient lobbyServiceClient = KernelHelper.Get<LobbyService.LobbyServiceClient>();
        /// <summary>
        /// The UI thread's dispatcher, through which all store, dialog and window changes are made.
        /// </summary>
        private readonly Dispatcher dispatcher;

        /// <summary>
        /// The current call, replaced by each Connect or Reconnect and set to null by Disconnect.
        /// </summary>
        private AsyncDuplexStreamingCall<RequestMessage, ResponseMessage> streamingCall;
        /// <summary>
        /// One source per reader; cancelling it makes the matching ReadStream return at its next
        /// message.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Tail of the write chain, starting completed so the first write runs at once.
        /// </summary>
        private Task pendingWrite = Task.CompletedTask;

        public GrpcConnectionManager(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public async Task Connect()
        {
            // This runs outside the try, so a failed state request reaches the caller and starts
            // no reconnect.
            await RefreshConnectionInformation();

            // Stops any earlier reader before its call is replaced.
            cancellationTokenSource?.Cancel();
            cancellationTokenSource = new CancellationTokenSource();

            streamingCall = lobbyServiceClient.LobbyConnection(ConnectionInformation.AuthHeader);

            try
            {
                await streamingCall.RequestStream.WriteAsync(new RequestMessage
                {
                    ConnectMessage = new Empty()
                });

                // StartNew with an async lambda gives a task of a task, so this await ends once
                // ReadStream reaches its first await, while the read loop keeps running.
                await Task.Factory.StartNew(() => ReadStream(streamingCall, cancellationTokenSource.Token), TaskCreationOptions.LongRunning);
            }
            catch (Exception ex)
            {
                await dispatcher.BeginInvoke(new Func<NativeDialogResult>(() =>
                        DialogManager.Error("Ошибка при подключении к серверу", ex.Message, NativeDialogButtons.Accept)));

                // Only a failed connect write lands here, so the user sees the error before the
                // retry loop takes over the windows.
                await Task.Factory.StartNew(Reconnect, TaskCreationOptions.LongRunning);
            }
        }

        public async Task Disconnect()
        {
            if (streamingCall is null)
            {
                return;
            }

            // Cancelling first makes the reader drop anything still in flight.
            cancellationTokenSource.Cancel();
            await streamingCall.RequestStream.CompleteAsync();
            // Disposing the call ends it, and the reader treats the resulting Cancelled status as
            // a normal stop.
            streamingCall.Dispose();
            streamingCall = null;
        }

        /// <summary>
        /// The write is not awaited, so a failed write does not surface here; it throws if called
        /// before Connect or after Disconnect, when streamingCall is null. Writes are chained, as
        /// gRPC allows one pending write at a time.
        /// </summary>
        public void WriteMessage(RequestMessage requestMessage)
        {
            var requestStream = streamingCall.RequestStream;
            // The continuation runs after the previous write even if that write faulted, and
            // Unwrap returns the write's own task, so the next link waits for the real send. The
            // stream was captured above, so a queued write still goes to the call that was current
            // when it was queued.
            pendingWrite = pendingWrite.ContinueWith(_ => requestStream.WriteAsync(requestMessage), TaskScheduler.Default).Unwrap();
        }

        private async Task RefreshConnectionInformation()
        {
            // A unary call with the same auth header, giving the user's identity, game flag and
            // online users.
            var lobbyState = await lobbyServiceClient.GetLobbyStateAsync(new Empty(), ConnectionInformation.AuthHeader);

            // Invoke blocks until the UI update ends; when called from the dispatcher thread, as
            // the ServerError case does, it runs inline.
            dispatcher.Invoke(new Action(() =>
            {
                ConnectionInformation.Id = lobbyState.UserId;
                ConnectionInformation.UserName.Value = lobbyState.UserName;
                ConnectionInformation.IsGameInitialized.Value = lobbyState.IsGameInitialized;

                var lobbyWindowStore = KernelHelper.Get<LobbyWindowStore>();
                // The list is cleared before refilling, so a refresh after a reconnect does not
                // add the same users twice.
                lobbyWindowStore.ClearUsers();

                foreach (var user in lobbyState.OnlineUsers)
                {
                    lobbyWindowStore.AddConnectedUser(user);
                }
            }));
        }

        private async Task ReadStream(AsyncDuplexStreamingCall<RequestMessage, ResponseMessage> streamingCall, CancellationToken cancellationToken)
        {
            try
            {
                while (await streamingCall.ResponseStream.MoveNext())
                {
                    // Checked after each message arrives, so a cancelled reader drops that message
                    // and ends without reconnecting.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    var currentMessage = streamingCall.ResponseStream.Current;

                    // Awaiting the handler's own task keeps messages applied in arrival order,
                    // one per loop pass, and lets its errors reach the catches below.
                    await await dispatcher.InvokeAsync(async () =>
                    {
                        // Message cases not listed here are read and ignored.
                        switch (currentMessage.MessageCase)
                        {
                            case MessageOneofCase.GameChatItem:
                                KernelHelper.Get<GameWindowStore>().ChatItems.Add(currentMessage.GameChatItem.ToChatItemModel());
                                break;

                            case MessageOneofCase.ReconnectMessage:
                                KernelHelper.Get<GameWindowStore>().Update(currentMessage.ReconnectMessage.GameState);

                                foreach (var chatItem in currentMessage.ReconnectMessage.ChatItems)
                                {
                                    KernelHelper.Get<GameWindowStore>().ChatItems.Add(chatItem.ToChatItemModel());
                                }
                                break;

                            case MessageOneofCase.UserSelectionError:
                                DialogManager.Warn("Ошибка", currentMessage.UserSelectionError.Message);
                                KernelHelper.Get<GameWindowStore>().Update(currentMessage.UserSelectionError.GameState);
                                break;

                            case MessageOneofCase.ServerError:
                                DialogManager.Error("Ошибка", currentMessage.ServerError);
                                // The lobby state is fetched again after a server error, so the
                                // user list and game flag match the server.
                                await RefreshConnectionInformation();
                                break;

                            case MessageOneofCase.GameState:
                                KernelHelper.Get<GameWindowStore>().Update(currentMessage.GameState);
                                break;

                            case MessageOneofCase.AlreadyStarted:
                                DialogManager.Error("Ошибка", "Приложение было запущено на другом устройстве.");
                                // Another device holds the session, so the app closes instead of
                                // reconnecting.
                                Application.Current.Shutdown();
                                break;

                            case MessageOneofCase.LobbyChatItem:
                                KernelHelper.Get<LobbyWindowStore>().AddChatItem(currentMessage.LobbyChatItem);
                                break;

                            case MessageOneofCase.UserConnectedMessage:
                                KernelHelper.Get<LobbyWindowStore>().AddConnectedUser(new OnlineUserModel
                                {
                                    Id = currentMessage.UserConnectedMessage.Id,
                                    UserName = currentMessage.UserConnectedMessage.UserName
                                });
                                break;

                            case MessageOneofCase.UserDisconnectedMessage:
                                KernelHelper.Get<LobbyWindowStore>().RemoveConnectedUser(currentMessage.UserDisconnectedMessage);
                                break;

                            case MessageOneofCase.UserStatusMessage:
                                KernelHelper.Get<LobbyWindowStore>().UpdateUserStatus(currentMessage.UserStatusMessage);
                                break;
                        }
                    });
                }

                // The server ended the stream itself, so a new one is opened unless this reader
                // was cancelled.
                if (!cancellationToken.IsCancellationRequested)
                {
                    await Task.Factory.StartNew(Reconnect, TaskCreationOptions.LongRunning);
                }
            }
            catch (RpcException rpcException)
            {
                // Cancelled is the status a disposed or cancelled call ends with, so it stops
                // quietly; every other status shows a dialog and then reconnects.
                switch (rpcException.Status.StatusCode)
                {
                    case StatusCode.Cancelled:
                        break;

                    case StatusCode.Unavailable:
                        // Awaiting the dispatcher operation waits until the dialog call returns
                        // before the retry loop starts.
                        await dispatcher.BeginInvoke(new Func<NativeDialogResult>(() =>
                                DialogManager.Error("Ошибка при подключении к серверу", rpcException.Message, NativeDialogButtons.Accept)));

                        await Task.Factory.StartNew(Reconnect, TaskCreationOptions.LongRunning);
                        break;

                    default:
                        await dispatcher.BeginInvoke(new Func<NativeDialogResult>(() =>
                                DialogManager.Error("Fatal error", rpcException.Message, NativeDialogButtons.Accept)));

                        await Task.Factory.StartNew(Reconnect, TaskCreationOptions.LongRunning);
                        break;
                }
            }
            catch (Exception ex)
            {
                await dispatcher.BeginInvoke(new Func<NativeDialogResult>(() =>
                        DialogManager.Error("Fatal error", ex.Message, NativeDialogButtons.Accept)));

                await Task.Factory.StartNew(Reconnect, TaskCreationOptions.LongRunning);
            }
        }

        private async Task Reconnect()
        {
            dispatcher.Invoke(new Action(() =>
            {
                // The main window stays hidden until a new stream is running, so the user cannot
                // act on a dead connection.
                KernelHelper.Get<MainWindow>().Hide();
                KernelHelper.Get<ReconnectionWindow>().Show();
            }));

            // The loop ends on success through the break, or when Disconnect cancels the current
            // source while this waits between tries.
            while (!cancellationTokenSource.IsCancellationRequested)
            {
                try
                {
                    // Each try cancels the last reader's source and makes a fresh one, so a failed
                    // try leaves an uncancelled source and the loop goes on.
                    cancellationTokenSource.Cancel();
                    cancellationTokenSource = new CancellationTokenSource();

                    streamingCall = lobbyServiceClient.LobbyConnection(ConnectionInformation.AuthHeader);

                    // Unlike Connect, the connect message is sent before the state refresh, so the
                    // server is already streaming when the user list is rebuilt.
                    await streamingCall.RequestStream.WriteAsync(new RequestMessage
                    {
                        ConnectMessage = new Empty()
                    });

                    await RefreshConnectionInformation();

                    await Task.Factory.StartNew(() => ReadStream(streamingCall, cancellationTokenSource.Token), TaskCreationOptions.LongRunning);

                    dispatcher.Invoke(new Action(() =>
                    {
                        KernelHelper.Get<ReconnectionWindow>().Hide();

                        // IsGameInitialized was just refreshed, so the user goes back to the game
                        // tab if a game is running and to the lobby tab if not.
                        var tab = ConnectionInformation.IsGameInitialized.Value
                            ? KernelHelper.Get<GameTab>() as ISideBarElement
                            : KernelHelper.Get<LobbyTab>();

                        SideBarManager.Navigate(tab);
                        KernelHelper.Get<MainWindow>().Show();
                    }));

                    break;
                }
                catch
                {
                    // Any failure waits five seconds before the next try; a server down for twelve
                    // seconds gets about three more tries, plus the time each failed try takes.
                    await Task.Delay(TimeSpan.FromSeconds(5));
                }
            }
        }
    }
}
