namespace App.Backup {
}
