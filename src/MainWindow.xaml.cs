/*
 * A window that encrypts the plaintext box into the ciphertext box and back with
 * Security.Encryption, using the key string in the key box, and moves plaintext, key and
 * ciphertext between those boxes and .txt files. completeEncodedKey is refreshed from the key box
 * (or a newly generated key) before every Encrypt or Decrypt call, and keySize goes unchanged to
 * GenerateKey, Encrypt and Decrypt. keySaved links the two save handlers: the key-save handler
 * sets it, and the ciphertext-save handler reads it right after calling that handler directly.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace CodeText
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// One instance, created in the constructor, serves every encrypt, decrypt and
        /// key-generation call.
        /// </summary>
        Security.Encryption encription;
        /// <summary>
        /// The same value goes to GenerateKey, Encrypt and Decrypt, so text encrypted here is
        /// decrypted with the same key size.
        /// </summary>
        private int keySize = 256;

        /// <summary>
        /// Holds the key text used by the most recent encrypt or decrypt; each of those handlers
        /// overwrites it before use.
        /// </summary>
        private string completeEncodedKey;

        /// <summary>
        /// Set by btnKeySalvarTXT_Click: true only when its last run wrote key.txt.
        /// </summary>
        private bool keySaved;
        

        public MainWindow()
        {
            InitializeComponent();
            // Created after InitializeComponent and before any click handler can run, so the
            // handlers can use it without a null check.
            encription = new Security.Encryption();
        }

        /// <summary>
        /// Clears only the three text boxes, not completeEncodedKey, so the next encrypt with the
        /// emptied key box generates a fresh key.
        /// </summary>
        private void btnLimpar_Click(object sender, RoutedEventArgs e)
        {
            txtTextoCriptografado.Text = string.Empty;
            txtTextoDescriptografado.Text = string.Empty;
            txtChave.Text = string.Empty;
        }

        private void btnCript_Click(object sender, RoutedEventArgs e)
        {
            // An empty key box means "make a key": the generated key is written into the box so it
            // can be saved or reused for decryption.
            if (string.IsNullOrEmpty(txtChave.Text))
            {
                completeEncodedKey = encription.GenerateKey(keySize);
                txtChave.Text = completeEncodedKey;
            }
            else
            {
                completeEncodedKey = txtChave.Text;
            }
            // If Encrypt throws, the assignment never runs, so the ciphertext box keeps its old
            // text and only a generic message is shown.
            try
            {
                txtTextoCriptografado.Text = encription.Encrypt(txtTextoDescriptografado.Text, completeEncodedKey, keySize);
            }
            catch
            {
                MessageBox.Show("Falha ao criptografar");
            }
        }

        private void btnDecript_Click(object sender, RoutedEventArgs e)
        {
            // Decryption cannot invent a key, so it stops here instead of generating one as
            // encryption does.
            if (string.IsNullOrEmpty(txtChave.Text))
            {
                MessageBox.Show("Digite a chave");
                return;
            }
            
            completeEncodedKey = txtChave.Text;
            try
            {
                // Uses the same keySize as encryption; any exception leaves the plaintext box
                // unchanged.
                txtTextoDescriptografado.Text = encription.Decrypt(txtTextoCriptografado.Text, completeEncodedKey, keySize);
            }
            catch
            {
                MessageBox.Show("Falha ao descriptografar");
            }
        }

        /// <summary>
        /// Loads a whole .txt file into the plaintext box; cancelling the dialog changes nothing,
        /// and read errors are shown as a message.
        /// </summary>
        private void btnCarregarTextoNormal_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Create OpenFileDialog 
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

                // Set filter for file extension and default file extension 
                dlg.DefaultExt = ".txt";
                dlg.Filter = "Text documents (.txt)|*.txt";

                // Display OpenFileDialog by calling ShowDialog method 
                bool? result = dlg.ShowDialog();

                // Get the selected file name and display in a TextBox 
                if (result == true)
                {
                    // Open document 
                    string filename = dlg.FileName;
                    txtTextoDescriptografado.Text = File.ReadAllText(filename);
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Erro");
            }
        }

        /// <summary>
        /// Loads a key file into the key box as-is, so any trailing newline in the file becomes
        /// part of the key text passed to Encrypt or Decrypt.
        /// </summary>
        private void btnCarregarChave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Create OpenFileDialog 
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

                // Set filter for file extension and default file extension 
                dlg.DefaultExt = ".txt";
                dlg.Filter = "Text documents (.txt)|*.txt";

                // Display OpenFileDialog by calling ShowDialog method 
                bool? result = dlg.ShowDialog();

                // Get the selected file name and display in a TextBox 
                if (result == true)
                {
                    // Open document 
                    string filename = dlg.FileName;
                    txtChave.Text = File.ReadAllText(filename);
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Erro");
            }
        }

        private void btnKeySalvarTXT_Click(object sender, RoutedEventArgs e)
        {
            // Reset first so a true left over from an earlier save cannot be read by the
            // ciphertext-save handler after this run.
            keySaved = false;
            try
            {
                // The folder prompt and the write happen only when the label's text is empty;
                // otherwise this handler does nothing and keySaved stays false.
                if (string.IsNullOrEmpty(lblURLChave.Content.ToString()))
                {
                    System.Windows.Forms.FolderBrowserDialog saveFileDialog = new System.Windows.Forms.FolderBrowserDialog();
                    if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        return;
                    // The file name is fixed; for example, choosing C:\Keys gives C:\Keys\key.txt.
                    string path = saveFileDialog.SelectedPath + @"\key.txt";
                    if (File.Exists(path))
                    {
                        // Choosing Cancel leaves the existing file untouched and keySaved false.
                        MessageBoxResult messageBoxResult = MessageBox.Show("Este arquivo já existe. Deseja subscrever o arquivo?", "Confirmation", MessageBoxButton.OKCancel);
                        if (messageBoxResult == MessageBoxResult.OK)
                        {
                            // append false truncates the existing file, so the old key is fully
                            // replaced.
                            using (StreamWriter sw = new StreamWriter(path, false))
                            {
                                sw.Write(txtChave.Text);
                            }
                            keySaved = true;
                        }                       
                    }
                    else
                    {
                        using (StreamWriter sw = new StreamWriter(path))
                        {
                            sw.Write(txtChave.Text);
                        }
                        keySaved = true;
                    }
  
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Erro");
            }
                
        }

        /// <summary>
        /// If the key label is empty, the user is first offered to save the key, and the ciphertext
        /// is saved afterwards whatever they answer.
        /// </summary>
        private void btnSalvarTXTCriptografado_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(lblURLChave.Content.ToString()))
            {
                MessageBoxResult messageBoxResult = MessageBox.Show("A chave ainda não foi salva. Deseja salvar a chave primeiro?", "Confirmation", MessageBoxButton.YesNo);
                if (messageBoxResult == MessageBoxResult.Yes)
                {
                    // Passing null for sender and event args works because the key-save handler
                    // uses neither.
                    btnKeySalvarTXT_Click(null, null);
                    // Shown only when key.txt was written, not when that dialog was cancelled, the
                    // overwrite was declined or the write failed.
                    if (keySaved)
                        MessageBox.Show("Chave salva com sucesso. Agora selecione o caminho para salvar o texto criptografado.", "Sucesso");
                }
            }
            // This point is reached whether the key was saved, declined or failed, so the
            // ciphertext can be written without a saved key.
            try
            {
                
                System.Windows.Forms.FolderBrowserDialog saveFileDialog = new System.Windows.Forms.FolderBrowserDialog();
                if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return;
                // Fixed file name in the chosen folder; an existing file is overwritten only after
                // OK.
                string path = saveFileDialog.SelectedPath + @"\TextoCriptografado.txt";
                if (File.Exists(path))
                {
                    MessageBoxResult messageBoxResult = MessageBox.Show("Este arquivo já existe. Deseja subscrever o arquivo?", "Confirmation", MessageBoxButton.OKCancel);
                    if (messageBoxResult == MessageBoxResult.OK)
                    {
                        using (StreamWriter sw = new StreamWriter(path, false))
                        {
                            sw.Write(txtTextoCriptografado.Text);
                        }
                    }
                }else
                {
                    using (StreamWriter sw = new StreamWriter(path))
                    {
                        sw.Write(txtTextoCriptografado.Text);
                    }
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Erro");
            }
        }

        /// <summary>
        /// Fills the ciphertext box from a file so the decrypt button can work on it together with
        /// a loaded or typed key.
        /// </summary>
        private void btnCarregarTextoCriptografado_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Create OpenFileDialog 
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

                // Set filter for file extension and default file extension 
                dlg.DefaultExt = ".txt";
                dlg.Filter = "Text documents (.txt)|*.txt";

                // Display OpenFileDialog by calling ShowDialog method 
                bool? result = dlg.ShowDialog();

                // Get the selected file name and display in a TextBox 
                if (result == true)
                {
                    // Open document 
                    string filename = dlg.FileName;
                    txtTextoCriptografado.Text = File.ReadAllText(filename);
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Erro");
            }
        }
    }
}
