/*
 * Signs the user in from the auth window. The command sends the login and the PasswordBox's
 * password over gRPC, keeps the returned token in user settings and opens the shared connection,
 * then swaps the auth window for the main one.
 */
using System.Windows.Controls;
using AuthContracts;
using Grpc.Core;
using HeroesVLobby.Dialog;
using HeroesVLobby.Dialog.Enums;
using HeroesVLobby.IoC;
using HeroesVLobby.Managers;
using HeroesVLobby.Wrappers;

namespace HeroesVLobby.AuthForm.Stores
{
    /// <summary>
    /// Sign-in form. The command's parameter is the window's PasswordBox, which cannot be bound.
    /// </summary>
    public class AuthStore
    {
        public Prop<string> Login { get; set; } = new();

        public RelayCommand SignInCommand { get; set; }

        public AuthStore()
        {
            // Enabled only when the login has non-blank text and the box holds a non-empty
            // password; the execute side casts its parameter directly, so anything but a
            // PasswordBox throws an InvalidCastException there.
            SignInCommand = new RelayCommand(async e =>
            {
                try
                {
                    var reply = await KernelHelper.Get<AuthService.AuthServiceClient>().SignInAsync(new SignInRequest
                    {
                        Login = Login.Value,
                        Password = ((PasswordBox)e).Password
                    });
                    // The token is stored and saved before the connection opens, so a failing
                    // Connect still leaves it on disk.
                    KernelHelper.UserSettings.AuthToken = reply.Token;
                    KernelHelper.SaveUserSettings();

                    await KernelHelper.Get<GrpcConnectionManager>().Connect();

                    KernelHelper.Get<MainWindow>().Show();
                    KernelHelper.Get<AuthWindow>().Close();
                }
                catch (RpcException ex)
                {
                    // The window stays open for another try.
                    DialogManager.Error("Ошибка входа", ex.Status.Detail, NativeDialogButtons.Accept);
                }
            }, e => !string.IsNullOrWhiteSpace(Login.Value) && !string.IsNullOrEmpty((e as PasswordBox)?.Password));
        }
    }
}
