/*
 * Tests the employee card and the profile photo upload in a signed-in app. The photo test gives
 * the device a picked file of a chosen size through DEVICE_PHOTO, then checks the alert, the
 * upload request and the bytes of the photo that is shown.
 */
using System;
using System.IO;
using System.Linq;
using IntranetAlvatec.CustomControls;
using IntranetAlvatec.Views;
using Xamarin.Forms;
using Xunit;

namespace IntranetAlvatec.Tests
{
    public class ProfileTests : SignedInTest
    {
        [Theory]
        [InlineData(4 * 1024 * 1024, "Foto actualizada")]
        [InlineData(4 * 1024 * 1024 + 1, "La foto es demasiado grande")]
        [InlineData(0, null)]
        public void PhotoUpToFourMegabytesIsUploadedAndShown(int size, string message)
        {
            // A size of 0 means nothing is picked: DEVICE_PHOTO is cleared, no alert shows and
            // nothing is uploaded. Exactly 4 MiB is accepted, and one byte more is refused.
            var photo = Path.Combine(Directory.CreateDirectory(DataFolder).FullName, "picked.jpg");
            File.WriteAllBytes(photo, new byte[size]);
            Environment.SetEnvironmentVariable("DEVICE_PHOTO", size > 0 ? photo : null);
            Start();
            Phone.WaitFor("Tarjeta de empleado");
            Phone.Tap("Tarjeta de empleado");
            Phone.Tap("edit.svg");
            Phone.Answer("Aceptar");
            var screen = Phone.Answer("Elegir foto");
            // The card always shows profilephoto.jpg from the data folder; it holds the picked
            // bytes only after a successful upload.
            var shown = Path.Combine(DataFolder, "profilephoto.jpg");
            Assert.Contains($"image: {shown}", screen);
            Assert.Equal(message != null, screen.Contains("-- alert"));
            Assert.Contains(message ?? "", screen);
            Assert.Equal(message == "Foto actualizada", Intranet.Received().Contains($"{size} bytes image/jpeg"));
            Assert.Equal(message == "Foto actualizada", File.ReadAllBytes(shown).SequenceEqual(File.ReadAllBytes(photo)));
        }

        [Fact]
        public void EmployeeCardShowsTheEmployee()
        {
            Start();
            Phone.WaitFor("Tarjeta de empleado");
            var photo = Path.Combine(DataFolder, "profilephoto.jpg");
            Assert.Matches($"image: {photo}[\\s\\S]*Ana García López\\s+Vigilante de seguridad", Phone.Tap("Tarjeta de empleado"));
            // The card holds exactly one HoloView, and it is visible.
            Assert.True(WebTests.Shown<TarjetaEmpleadoPage>().Descendants().OfType<HoloView>().Single().IsVisible);
            // Tapping the photo opens a QR popup whose payload is JSON with the employee id and
            // full name.
            Assert.Contains("-- popup QrInfoPage --\n{\"Id\":\"E1001\",\"Fullname\":\"Ana García López\"}", Phone.Tap(photo));
        }
    }
}
